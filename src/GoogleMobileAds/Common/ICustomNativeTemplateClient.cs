/*
 * Contract for reading a custom native template ad's assets by key, as text or image bytes, and
 * for reporting clicks and impressions.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();
        byte[] GetImageByteArray(string key);
        List<string> GetAvailableAssetNames();
        string GetText(string key);
        void PerformClick(string assetName);
        void RecordImpression();
    }
}
