namespace GuiInterop
{
	/// <summary>
	/// Signature follows the standard sender plus event-args pattern for message events.
	/// </summary>
	public delegate void MessageEventHandler(object sender, MessageEventArgs e);
}
