/*
 * Returns true when Unity reports internet reachability over a local network or carrier data, and
 * false otherwise.
 */
using UnityEngine;

public class InternetManager : MonoBehaviour
{
    public static bool isInternetConnected()
    {
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
		    || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        return false;
    }
}
