/*
 * Finds the device's country code in two steps: it fetches a page that reports the public IP
 * address as text, then asks a geolocation service for that IP as XML. The result is stored in
 * PlayerPrefs under "country". Initialize loads any stored code and starts a lookup; reading
 * CountryKode starts one too, but returns the value held at that moment, which may be null.
 * _requestStarted allows only one coroutine at a time. LocationUpdated fires only when a lookup
 * succeeds and yields a code different from the held one.
 */
using System;
using System.Collections;
using System.Xml;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Infinario
{
  internal class LocationHelper : UnitySingleton<LocationHelper>
  {
    private string _countryKode;
    /// <summary>
    /// Set while the coroutine runs and cleared on every exit path, so a failed lookup can be
    /// retried by a later call.
    /// </summary>
    private bool _requestStarted;

    public event Action LocationUpdated;

    public string CountryKode
    {
      get
      {
        GetCountryByIdAddress();
        return _countryKode;
      }
      private set { _countryKode = value; }
    }

    protected virtual void OnLocationUpdated()
    {
      // Copying the delegate to a local first means an unsubscribe between the null check and the
      // call cannot leave a null to invoke.
      Action handler = LocationUpdated;
      if (handler != null)
      {
        handler();
      }
    }

    public void Initialize()
    {
      if (PlayerPrefs.HasKey("country"))
      {
        _countryKode = PlayerPrefs.GetString("country");
      }
      GetCountryByIdAddress();
    }

    private void GetCountryByIdAddress()
    {
      if (_requestStarted)
      {
        return;
      }

      StartCoroutine(GetCountryByIdAddressCoroutine());
    }

    private IEnumerator GetCountryByIdAddressCoroutine()
    {
      _requestStarted = true;
      WWW ipRequest = new WWW("http://checkip.dyndns.org");
      yield return ipRequest;

      if (ipRequest.error != null)
      {
        DebugLogger.Log("LocationHelper ipRequest.error: " + ipRequest.error);
        _requestStarted = false;
        yield break;
      }

      string ipAddress = ipRequest.data;
      // Keeps the text after the first ':' and then cuts it at the next '<', so "label:
      // value</tag>" becomes " value" before the trim.
      ipAddress = ipAddress.Substring(ipAddress.IndexOf(":") + 1);
      ipAddress = ipAddress.Substring(0, ipAddress.IndexOf("<"));
      ipAddress = ipAddress.Trim();

      WWW www = new WWW("https://freegeoip.net/xml/" + ipAddress);
      yield return www;

      if (www.error != null)
      {
        DebugLogger.Log("LocationHelper www.error: " + www.error);
        _requestStarted = false;
        yield break;
      }

      XmlDocument locationRequestResult = new XmlDocument();
      // With a null resolver, LoadXml does not fetch external DTDs or entities referenced by the
      // response.
      locationRequestResult.XmlResolver = null;
      locationRequestResult.LoadXml(www.text);

      string countryCode = null;
      foreach (XmlNode childComponent in locationRequestResult.GetElementsByTagName("Response").Item(0).ChildNodes)
      {
        if (childComponent.Name == "CountryCode")
        {
          countryCode = childComponent.FirstChild.Value;
          break;
        }
      }

      if (!string.IsNullOrEmpty(countryCode))
      {
        DebugLogger.Log("LocationHelper countryCode: " + countryCode);

        PlayerPrefs.SetString("country", countryCode);
        // The comparison has to happen before the assignment so that a repeat lookup giving the
        // same code raises no event.
        var isUpdated = _countryKode != countryCode;
        _countryKode = countryCode;

        if (isUpdated)
        {
          OnLocationUpdated();
        }
      }
      _requestStarted = false;

    }
  }
}
