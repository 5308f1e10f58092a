// Stand-in for Unity's UnityEngine.Video and UnityEngine.Networking: the scripts only `using` them, so each namespace needs one type to exist.
namespace UnityEngine.Video { internal class VideoNamespace { } }
namespace UnityEngine.Networking { internal class NetworkingNamespace { } }
