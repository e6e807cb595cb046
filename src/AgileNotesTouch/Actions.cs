/*
 * Declares the editor modes and the callback types that take a name and return whether it was
 * accepted.
 */
namespace AgileNotesTouch
{
	public enum ActionMode 
	{
		Smart	= 0,
		Writing	= 1,
		Drawing	= 2
	}

	public delegate bool ActionDelegate(string name);
	public delegate bool ActionDelegateSave(string name);
	public delegate bool ActionDelegateRename(string name, string ext);
}
