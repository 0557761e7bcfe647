/*
 * Reports whether a local-area or carrier data network is available, which means internet may be
 * reachable but does not confirm it.
 */
using UnityEngine;

public class CheckInternetConnectivity : MonoBehaviour
{
	
	public static bool CheckForInternetConnection()
	{
		bool internetPossiblyAvailable = false;
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			internetPossiblyAvailable = true;
		}
		return internetPossiblyAvailable;
	}
}
