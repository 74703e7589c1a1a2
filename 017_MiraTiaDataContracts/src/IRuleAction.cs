/*
 * Describes one action a rule triggers: its action type, the digital output or rule it acts on, an
 * activate flag, a settings value and a duration, plus the site, sensor and rule names and
 * chaining and non-detection flags.
 */
using System;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IRuleAction : IMiraTiaModel, ICloneable
    {
        bool Chained { get; set; }

        string SiteName { get; set; }
        string SensorName { get; set; }
        string RuleName { get; set; }

        CommonEnums.RuleType RuleType { get; set; }

        CommonEnums.EventActionType Type { get; set; }
        /// <summary>
        /// Digital Sensor Output id
        /// </summary>
        uint DigitalSensorOutputId { get; set; }
        /// <summary>
        /// RuleId
        /// </summary>
        uint ActivatedRuleId { get; set; }

        bool Activate { get; set; }
        uint Settings { get; set; }
        uint Duration { get; set; }

      

        bool EventNonDetection { get; set; }
    }
}
