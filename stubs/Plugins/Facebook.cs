// Stand-in for the Facebook share types (sign-in and social are not rebuilt: nothing is posted).
public enum FacebookShareDialogMode
{
	AUTOMATIC,
	NATIVE,
	WEB,
	FEED
}

public class FacebookShareContent
{
	public string title;
	public string description;
	public string contentURL;
	public string imageURL;
	public FacebookShareDialogMode mode;
}
