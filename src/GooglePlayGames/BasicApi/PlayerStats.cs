using UnityEngine;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi {
}
