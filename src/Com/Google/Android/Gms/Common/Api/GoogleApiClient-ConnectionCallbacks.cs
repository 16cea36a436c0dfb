using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
#region Interfaces

#if UNITY_ANDROID

public interface Result {
		//
		//		 Returns the status for this result.
		//
		//		 <returns> The status. </returns>
		//		
		Status getStatus();
	}

public interface ResultCallback<R> where R:Result {
		void onResult(R result);
	}

#endif

#endregion    //of Interfaces
}
