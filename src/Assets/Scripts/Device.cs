/*
 * Supplies device identifiers: uuid returns Unity's SystemInfo.deviceUniqueIdentifier. The private
 * helper builds an ID once and caches it in PlayerPrefs under "GUIDNumber". It picks the adapter
 * address whose characters change most often, falling back to a random GUID.
 */
using UnityEngine;

namespace Obderex {
	public class Device {
		static public string uuid {
			get {
                return SystemInfo.deviceUniqueIdentifier;
			}
		}

    private static string GetUniqueMacAddress()
    {
      string key = "GUIDNumber";
      string sAddress = System.String.Empty;

      string sKey = PlayerPrefs.GetString(key, "0");
      // The "0" default means nothing is cached yet; later calls return the stored value without
      // scanning adapters.
      if ("0" == sKey) // if not stored yet, lets find it!
      {
        System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        string[] adaptersAddress = new string[adapters.Length];
        int nMostChanges = -1;

        for (int i = 0; i < adapters.Length; i++)
        {
          Debug.Log("Making Key");
          adaptersAddress[i] = adapters[i].GetPhysicalAddress().ToString();

          int changes = 0;
          // Counts adjacent character changes, e.g. "001122334455" gives 5.
          for (int j = 1; j < adaptersAddress[i].Length; j++)
          {
            if (adaptersAddress[i][j] != adaptersAddress[i][j - 1])
            {
              changes++;
            }
          }
          if (changes > nMostChanges)
          {
            nMostChanges = changes;
            sAddress = adaptersAddress[i];
            // Strict > keeps the earlier adapter on ties; each new best overwrites the cache.
            PlayerPrefs.SetString(key, sAddress);
          }
        }

        // No adapters or fewer than 3 changes replaces the loop's stored value with a GUID.
        if ((sAddress.Length == 0) || (nMostChanges < 3))
        {
          sAddress = System.Guid.NewGuid().ToString();
          PlayerPrefs.SetString(key, sAddress);
        }
      }
      else
      {
        sAddress = sKey;
      }
      return sAddress;
    }
	}
}
