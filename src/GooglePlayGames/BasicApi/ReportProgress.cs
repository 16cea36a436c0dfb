using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames.BasicApi {
}
