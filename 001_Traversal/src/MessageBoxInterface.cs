/// <summary>
/// Caption and text of a message box.
/// </summary>
public interface MessageBoxInterface
{
	/// <summary>
	/// Text shown in the title bar of the message box.
	/// </summary>
	string MessageBoxCaption
	{
		get;
		set;
	}

	/// <summary>
	/// Text shown in the body of the message box.
	/// </summary>
	string MessageBoxText
	{
		get;
		set;
	}
}
