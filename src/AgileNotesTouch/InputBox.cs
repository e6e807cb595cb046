/*
 * Modal box that asks for one line of text. OK calls Accept, and only a true result sets
 * DialogResult to OK, which closes the box. Cancel closes it through its preset DialogResult. A
 * derived box can override Accept to use its own callback, and AddControls to add controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AgileNotesTouch
{
	/// <summary>
	/// Modal box that asks for a line of text. OK hands the text to the callback and closes the box
	/// only when the callback returns true; false keeps it open for another try.
	/// </summary>
	public class InputBox : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.Label lblPrompt;
		protected System.Windows.Forms.TextBox txtInput;
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;

		private ActionDelegate action;

		public InputBox(Form owner, string prompt, string text, ActionDelegate action)
		{
			// This runs before anything else, so a derived AddControls has already run before
			// owner, prompt, text and action are set here.
			InitializeComponent();
			this.Owner = owner;
			lblPrompt.Text = prompt;
			txtInput.Text = text;
			this.action = action;
		}

		/// <summary>
		/// Derived boxes pass null for action and override this method, so the base callback is
		/// called only when Accept is not overridden.
		/// </summary>
		protected virtual bool Accept(string text)
		{
			return action(text);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (Accept(txtInput.Text))
				this.DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.lblPrompt = new System.Windows.Forms.Label();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.Location = new System.Drawing.Point(8, 8);
			this.lblPrompt.Name = "lblPrompt";
			this.lblPrompt.Size = new System.Drawing.Size(216, 20);
			// 
			// txtInput
			// 
			this.txtInput.Location = new System.Drawing.Point(8, 32);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(216, 22);
			this.txtInput.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 64);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(104, 26);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = Consts.sOK;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(120, 64);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(104, 26);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = Consts.sCancel;
			// 
			// InputBox
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(232, 98);
			this.Controls.Add(this.lblPrompt);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Consts.sEmpty;
			AddControls();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Lets a derived box add its own controls while the layout is still at design scale.
		/// </summary>
		protected virtual void AddControls()
		{
		}
	}
}
