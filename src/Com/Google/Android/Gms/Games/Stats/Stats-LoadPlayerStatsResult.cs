using System.Linq;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
#region Interfaces

#if UNITY_ANDROID

public interface Stats {

		//
		//		 Asynchronously retrieve player's stats
		//		 <para>
		//		 This method can potentially return data that is out of date. If this
		//		 is an issue, caller should pass true for forceReload.
		//		 </para>
		//		 <para>
		//		 <b>NOTE:</b> This will not update any previously loaded stats, even if there is more recent data.
		//		 Any previously loaded stats should be assumed to be stale.
		//		 </para>
		//		 <para>
		//		 Data will be cached between sessions and reinstalls. In the case there is no
		//		 player stats in cache, data may be fetched from server.
		//		 </para>
		//		 <param name="googleApiClient">
		//		 A connected GoogleApiClient instance.
		//		 </param>
		//		 <returns> A PendingResult representing the result of this operation </returns>
		//		
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient googleApiClient, bool forceReload);
	}

public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {
		//
		//		 Gets the player stats from a LoadPlayerStatsResult.
		//
		//		 <returns> The player stats. </returns>
		//		
		PlayerStats getPlayerStats();
	}

#endif

#endregion    //of Interfaces
}
