/*
 * Shared rule parameter keys, kept as string constants whose values equal their own names; grouped
 * by prefix into statistics parameters, plain parameters and min/max ranges, with separate
 * sterile-zone variants of some ranges.
 */
namespace MiraTia.Data.Contracts.Common_Data
{
	/// <summary>
	/// Rule parameter names.
	/// </summary>
	public class RuleParamNames
	{
		/// <summary>
		/// These are const, so their values are copied into every assembly that uses them; changing
		/// a string here takes effect elsewhere only after those assemblies are rebuilt.
		/// </summary>
		public const string StatisticsParam_ObjectCount = "StatisticsParam_ObjectCount";
		public const string StatisticsParam_AverageOccupancy = "StatisticsParam_AverageOccupancy";
		public const string StatisticsParam_AverageSpeed = "StatisticsParam_AverageSpeed";
		public const string StatisticsParam_AverageCoverage = "StatisticsParam_AverageCoverage";
		public const string StatisticsParam_AverageWaitTime = "StatisticsParam_AverageWaitTime";
		public const string StatisticsParam_AverageSize = "StatisticsParam_AverageSize";
		public const string StatisticsParam_ObjectRate = "StatisticsParam_ObjectRate";

		/// <summary>
		/// Only the string value acts as the key; renaming a constant while keeping its value
		/// leaves stored or exchanged keys matching.
		/// </summary>
		public const string Param_MinDistance = "Param_MinDistance";
		public const string Param_DwellTime = "Param_DwellTime";
		public const string Param_BeforeAfterDistance = "Param_BeforeAfterDistance";
		public const string Param_TimeWindow = "Param_TimeWindow";
		public const string Param_SizeChangeFactor = "Param_SizeChangeFactor";
		public const string Param_FallTime = "Param_FallTime";
		public const string Param_MaxPeopleInGroup = "Param_MaxPeopleInGroup";
		public const string Param_MinMatchFactor = "Param_MinMatchFactor";
		public const string Param_MaxMatchDistance = "Param_MaxMatchDistance";
		public const string Param_RequireSeperateObjects = "Param_RequireSeperateObjects";
		public const string MinMax_AspectRatio = "MinMax_AspectRatio";
		public const string MinMax_Height = "MinMax_Height";
		public const string MinMax_Size = "MinMax_Size";
		public const string MinMax_Speed = "MinMax_Speed";
		/// <summary>
		/// The _SterileZone keys are distinct strings from MinMax_Size, MinMax_Speed and
		/// MinMax_AspectRatio, so each pair is looked up independently.
		/// </summary>
		public const string MinMax_Size_SterileZone = "MinMax_Size_SterileZone";
		public const string MinMax_Speed_SterileZone = "MinMax_Speed_SterileZone";
		public const string MinMax_AspectRatio_SterileZone = "MinMax_AspectRatio_SterileZone";
		public const string Param_DisableOnWrongDir = "Param_DisableOnWrongDir";
		public const string Param_DelayEventEnd = "Param_DelayEventEnd";
	}
}
