/*
 * Static table of Guid identifiers, one per video plugin, held in public static fields that are
 * built once, when the class is first used; callers compare plugin ids against these values rather
 * than against strings.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
	/// <summary>
	/// Video plugin definitions.
	/// </summary>
	public class PluginDefinitions
	{
		public static Guid VAPNone = new Guid("00000000-0000-0000-0000-000000000000");
		/// <summary>
		/// Each string is parsed by the Guid constructor during static initialization, so a
		/// malformed one would make the first access to the class throw a
		/// TypeInitializationException.
		/// </summary>
		public static Guid VAPSonyPTZ = new Guid("55A017DB-DA41-4328-86A4-E10D9CE1D51E");
		public static Guid VAPVerint = new Guid("6FAE75B4-FFCD-47b5-9790-2E7A2A689BF0");
		public static Guid VAPCisco = new Guid("B7317B0F-2946-4015-9221-6BD5AF0EB2F5");
		public static Guid VAPDVTel = new Guid("7E733B22-B302-40f6-A3AE-C365A0CE5B62");
		/// <summary>
		/// Guid parsing ignores letter case, so the mixed lower- and upper-case hex across these
		/// strings has no effect on the resulting values or on equality.
		/// </summary>
		public static Guid VAPGenetec = new Guid("d34ee4f4-03a0-11dc-9138-00115b5a973b");
		public static Guid VAPMilestone = new Guid("0E608A13-A20E-4740-A9D6-5BA7B4652FCB");
		public static Guid VAPONSSI = new Guid("4991C2DB-8DD4-4c33-B185-B0E00E0F5B29");
		public static Guid VAPPelco = new Guid("04AFB8D9-86D2-4F09-9AD1-AA7994016772");
		public static Guid VAPGeutebruck = new Guid("81170F5C-538F-494A-872D-DC4C69BB3025");
		public static Guid VAPValnebex = new Guid("529EB99F-A8FF-4c14-AA1F-29C84A4CED3E");
		public static Guid VAPWavelet = new Guid("599AD2AD-23FF-473f-84A5-AA8B06CD84DA");
		public static Guid VAPFakeMovie = new Guid("D14743D2-82C4-4c2f-9831-E9E4144A8858");
		public static Guid VAPFilePlugin = new Guid("33720939-AF9B-43ca-B69E-7362B2DFE0DF");
		public static Guid VAPISS = new Guid("B5114FC1-9257-4C4E-9795-4DC500347373");
		public static Guid VAPFlirLatutade = new Guid("3A9BA2A4-D66B-4B58-8491-6B81F70B48B4");
		public static Guid VAPHanwha = new Guid("A356B818-D949-4EB7-A382-9209E7764A18");
		public static Guid VAPDahuaDSS = new Guid("4EA879A3-1326-4BC7-A6B7-0A6CECB291D1");
		public static Guid VAPUltraIP = new Guid("4FBB56CE-C4EB-4D67-9239-B99B59998221");
	}
}
