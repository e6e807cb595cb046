namespace AgileNotesTouch
{
	/// <summary>
	/// InputBox for a new name; the callback gets the name and the extension that the box was given.
	/// </summary>
	public class RenameBox : InputBox
	{
		private string ext;
		private ActionDelegateRename action;

		public RenameBox(System.Windows.Forms.Form owner, string prompt, string name, string ext, ActionDelegateRename action)
			: base(owner, prompt, name, null)
		{
			this.ext = ext;
			this.action = action;
		}

		protected override bool Accept(string text)
		{
			return action(text, ext);
		}
	}
}
