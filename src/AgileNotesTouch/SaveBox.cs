/*
 * Extends the name prompt with a format drop-down and a note label, both added through
 * AddControls, which also moves OK and Cancel down and enlarges the box. The constructor selects
 * the first format, and that fires the index-change handler, which fills in the note. On OK,
 * Accept adds the extension of the selected format to the typed name and hands the full name to
 * the callback. The callback's result decides whether the box closes.
 */
using System;
using System.Windows.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// InputBox for a file name and one of the three formats; the callback gets the name with the
	/// chosen format's extension added. The note under the choice tells what that format keeps.
	/// </summary>
	public class SaveBox : InputBox
	{
		/// <summary>
		/// Matched by index to the three items added to cmbFormat and to the three notes, so a new
		/// format must be added to all three in the same order.
		/// </summary>
		private static readonly string[] extensions = { ".pwi", ".rtf", ".txt" };
		private System.Windows.Forms.ComboBox cmbFormat;
		private System.Windows.Forms.Label lblNote;
		private ActionDelegateSave action;

		public SaveBox(Form owner, string prompt, string text, ActionDelegateSave action)
			: base(owner, prompt, text, null)
		{
			this.action = action;
			// This runs after AddControls has created the combo. Setting index 0 raises
			// SelectedIndexChanged, so the note shows the first format's text from the start.
			this.cmbFormat.SelectedIndex = 0;
		}

		protected override void AddControls()
		{
			this.cmbFormat = new System.Windows.Forms.ComboBox();
			this.lblNote = new System.Windows.Forms.Label();
			this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFormat.Items.Add(Consts.sSavePWI);
			this.cmbFormat.Items.Add(Consts.sSaveRTF);
			this.cmbFormat.Items.Add(Consts.sSaveTXT);
			this.cmbFormat.Location = new System.Drawing.Point(8, 60);
			this.cmbFormat.Name = "cmbFormat";
			this.cmbFormat.Size = new System.Drawing.Size(216, 22);
			this.cmbFormat.SelectedIndexChanged += new System.EventHandler(this.cmbFormat_SelectedIndexChanged);
			this.lblNote.Location = new System.Drawing.Point(8, 88);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(216, 52);
			this.btnOK.Location = new System.Drawing.Point(8, 144);
			this.btnCancel.Location = new System.Drawing.Point(120, 144);
			this.ClientSize = new System.Drawing.Size(232, 178);
			this.Controls.Add(this.cmbFormat);
			this.Controls.Add(this.lblNote);
		}

		private void cmbFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string[] notes = { Consts.sSavePWInote, Consts.sSaveRTFnote, Consts.sSaveTXTnote };
			lblNote.Text = notes[cmbFormat.SelectedIndex];
		}

		protected override bool Accept(string text)
		{
			// With "n" typed and the second item chosen, the callback gets "n.rtf".
			return action(text + extensions[cmbFormat.SelectedIndex]);
		}
	}
}
