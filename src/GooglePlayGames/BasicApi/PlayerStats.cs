using UnityEngine;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames.BasicApi {
}
