// Stand-in for the Swrve SDK's types: the project only names them in interface signatures.
namespace SwrveUnity
{
	public class SwrveAssetsQueueItem { }
}

namespace SwrveUnity.Messaging
{
	public class SwrveMessage { }
	public class SwrveMessageFormat { }
	public class SwrveButton { }
}

namespace SwrveUnity.REST
{
	public class RESTResponse { }
}

namespace SwrveUnityMiniJSON
{
	// The SDK's JSON helper namespace, named by SwrveButton.cs.
	public static class Json { }
}
