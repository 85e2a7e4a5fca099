/// <summary>
/// Gives the name a dialogue recipient is known by, through one method returning a string.
/// </summary>
public interface IDialogueRecipient
{
	string GetRecipientName();
}
