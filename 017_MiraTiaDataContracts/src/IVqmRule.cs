/*
 * Video quality monitoring rule contract with eight on/off checks and duration, level and percent
 * thresholds for several of them. It adds methods to serialize, deserialize, restore defaults and
 * copy settings from another rule.
 */
using System;

namespace MiraTia.Data.Contracts
{
    public interface IVqmRule : IRule, ICloneable
    {
        string Version { get; set; }
        bool NoVideo { get; set; }
        bool LowLight { get; set; }
        bool BlockedCamera { get; set; }
        bool Saturation { get; set; }
        bool CommViAgent { get; set; }
        bool Shake { get; set; }
        bool Noise { get; set; }
        bool LowFrameRate { get; set; }


        int BlockedPrecentImage { get; set; }
        int BlockedDuration { get; set; }

        int SaturationGrayLevel { get; set; }
        int SaturationPrecentAoi { get; set; }
        int SaturationDuration { get; set; }

        int LightGrayLevel { get; set; }
        int LightPrecentAoi { get; set; }
        int LightDuration { get; set; }

        int LowFrameRateThreshold { get; set; }
        int LowFrameRateDuration { get; set; }

        int ShakeDuration { get; set; }

        int NoiseDuration { get; set; }



        /// <summary>
        /// These three methods report their outcome as a bool. DeserializeVqmData reads a settings
        /// string together with an isDefault flag.
        /// </summary>
        bool SerializeVqmData();
        bool DeserializeVqmData(string vqmSettings, bool isDefault);
        bool RestoreDefaultSettings();

        void CopyFrom(IVqmRule rule); 
    }
}
