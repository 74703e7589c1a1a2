/*
 * Defines fixed Guid values as public static fields, grouped by comments into rule types,
 * detectors, rules, feature licenses and license packages. Each value is parsed from text once, in
 * textual order, when the class is first used. CommonUtils.GetLicenseType compares incoming Guids
 * with the license group and with NMR_Rule and VMR_Rule, so those values control license mapping.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// The fields are static but not readonly, so any code can reassign them, and later comparisons
    /// then use the new value. A string that Guid.Parse cannot read throws FormatException during
    /// type initialization. After that, every access to the class fails with
    /// TypeInitializationException.
    /// </summary>
    public static class GuidDefinitions
    {
        /// <summary>
        /// The hex letter case varies across these strings but does not matter, because Guid.Parse
        /// accepts either and Guid equality compares values.
        /// </summary>
        public static Guid VQMRuleType = Guid.Parse("FE4C16CA-A1BD-4382-8122-ECE3C23C8852");
        public static Guid VQMPTZRuleType = Guid.Parse("F0B16AB4-3302-473E-82E7-D7862DC55698");
        public static Guid VMDRuleType = Guid.Parse("7CC6AF87-B4A8-442c-BA7C-D8BB5A91A32F");
        public static Guid VMDPTZRuleType = Guid.Parse("96015746-D4B6-40f5-9213-4320788FBDAF");
        public static Guid NMDRuleType = Guid.Parse("8166CE3F-CCEC-4a12-97A9-31014DEF4994");
        public static Guid DIRuleType = Guid.Parse("E4D824A8-B83F-40e7-9C75-F84193BF406D");
        public static Guid VITrackRuleType = Guid.Parse("62C96BB7-0E06-4af9-AD72-ACFA23527365");
        /// <summary>
        /// Copies VITrackRuleType, so the two fields hold the same value and a comparison cannot
        /// tell them apart. This works because static initializers run in textual order; declared
        /// above VITrackRuleType, this field would copy Guid.Empty.
        /// </summary>
        public static Guid VIMaskingRuleType = VITrackRuleType;
        public static Guid VirtualTourRuleType = Guid.Parse("59DDEB37-B4A6-4206-8DD0-38867D6B08FA");
        public static Guid AssetProtectionRuleType = Guid.Parse("E49D0325-3C0C-4c9e-8159-1A42AA2BD46C");
        public static Guid CrowdDetectionRuleType = Guid.Parse("B6EF6912-93D5-417a-8DCF-BAB5A8333B14");
        public static Guid ObjectCounterRuleType = Guid.Parse("1248D423-5800-4b8b-AC9D-96E2DDFAF733");
        public static Guid QueueManagementRuleType = Guid.Parse("850E5C28-6B4C-4af2-A2FC-BB0726249962");
        public static Guid BehaviorDetectionRuleType = Guid.Parse("AB3817BB-B51F-450c-AECF-A71EF06D0191");
        public static Guid PTZCalibrationType = Guid.Parse("BB6609D8-AE70-46a1-9BA9-D2668B7A2749");
        public static Guid WaterMotionDetectionType = Guid.Parse("2F507F6C-1755-4018-BA31-5128A34EF59E");
        public static Guid TrafficObstacleRuleType = Guid.Parse("7FA62E74-EB8E-4794-BFE9-44F63FE273FA");
        public static Guid VMRRuleType = Guid.Parse("75056038-985c-4cec-b1ec-646ba7b78a80");
        public static Guid NMRRuleType = Guid.Parse("74389024-eb0c-40d3-b939-293c2a00522a");
        public static Guid OpticalFlowRuleType = Guid.Parse("55C5EC5A-C843-4ad9-BEF5-622480E9FE4D");
        public static Guid MetadataRecordingFRRuleType = Guid.Parse("f356385c-8632-487a-a78c-afcddf48d0a5");
        public static Guid ColorDetectorRuleType = Guid.Parse("3122E8DC-2B4E-4e9d-82F6-3DF03F89A2A0");
        public static Guid MaskDetectorRuleType = Guid.Parse("EA471D61-35B3-4b76-9A69-2A6E22593819");

        /// <summary>
        /// All_Detectors differs from VMD_PersonMovingArea below only in its last group of digits,
        /// so take care to keep the two distinct when editing either one.
        /// </summary>
        public static Guid All_Detectors = Guid.Parse("8145163D-C405-4D48-9162-E97D11222755");

        /* VMD */
        public static Guid VMD_PersonMovingArea = Guid.Parse("8145163D-C405-4d48-9162-E97D11255422");
        public static Guid VMD_PersonCrossingLine = Guid.Parse("14C37FDC-7C5A-4b3c-9577-7EB8E81AF20C");
        public static Guid VMD_VehicleMovingArea = Guid.Parse("DAAA0657-9291-41c3-A72D-2A7ABC6C80C8");
        public static Guid VMD_VehicleCrossingLine = Guid.Parse("A2C850C6-9984-49d6-BD99-B45505558441");

        /* VMD PTZ */
        public static Guid VMDPTZ_PersonMovingArea = Guid.Parse("5F00682D-BE5D-4ad7-B8C5-05060F2BBC54");
        public static Guid VMDPTZ_PersonCrossingLine = Guid.Parse("2663CF00-F548-40c4-91F4-2B4957ADCA24");
        public static Guid VMDPTZ_VehicleMovingArea = Guid.Parse("BF7C63E3-5126-49ed-88BE-7A11E1C7B3BD");
        public static Guid VMDPTZ_VehicleCrossingLine = Guid.Parse("FC69386E-0ED0-4ad5-BCC9-C217839326B3");

        /* NMD */
        public static Guid NMD_SuspiciousObject = Guid.Parse("B233819A-BD5A-4ad8-97FF-B25509F6AD04");
        public static Guid NMD_StoppedVehicle = Guid.Parse("B29BBA81-9A0C-441e-9BC2-6D728D5B7065");
        public static Guid NMD_AssetsProtection = Guid.Parse("7693AB6D-B8CE-43f2-9E4A-A05C400A38DF");
        public static Guid NMD_TrafficObstacle = Guid.Parse("23CAD851-D524-4f38-92CB-BADCA71F0B61");

        /* Behavior */ 
        public static Guid Behavior_PersonTailgating = Guid.Parse("0E4E5113-873A-4c9d-87E5-EED67A85D803");
        public static Guid Behavior_VehicleTailgating = Guid.Parse("20951C44-D981-47dc-84AE-AD54962036F8");
        public static Guid Behavior_Grouping = Guid.Parse("8762970E-AF7B-4e90-AC22-B4E0C94AFA2F");
        public static Guid Behavior_Loitering = Guid.Parse("BBA7C602-83AB-45f2-A2F1-4C631A86440C");
        public static Guid Behavior_SlipAndFall = Guid.Parse("FF1EC391-9A2F-4b7e-BB9B-1DC2C3C8ADA8");
        public static Guid Behavior_TrafficCongestion = Guid.Parse("69317FDF-3DA5-4744-BE63-C6FBF8A005C1");

        /* People Counter*/
        public static Guid Count_People = Guid.Parse("47A5B4A9-9C2F-4a8b-9569-E30D2ABE4F4F");
        public static Guid Count_Vehicle = Guid.Parse("32B8C867-3AE2-4542-863B-7D960BD435C4");
        public static Guid Count_Stickiness = Guid.Parse("1B263C01-749F-42ba-B9C7-BDFB50E0A0ED");
        public static Guid Queue_Management = Guid.Parse("B4AA66C6-E8D5-4283-9D3D-631F411359EE");
        public static Guid Crowding_Rule = Guid.Parse("DC4B67CB-E56B-485e-8859-21A33E58ECB7");

        public static Guid WaterVessel_Rule = Guid.Parse("A4DC1E77-E264-4037-A005-A756A4DC12A2");
        public static Guid DigitalInput_Rule = Guid.Parse("E3085E20-8B0A-49e6-813C-8F644719DD48");

        // Sys Availability
        public static Guid VQM_Rule = Guid.Parse("08E9C13B-89C2-4dbe-BD63-DB7352057737");
        public static Guid VQM_PTZ_Rule = Guid.Parse("2944A093-F783-4843-87F7-DCD8724D53C4");

        // ViTrack & Visual Masking
        public static Guid ViTrack_Rule = Guid.Parse("0B6E8AA7-279E-4017-AF6F-B8F60C17823C");
        public static Guid ViTrackSelfLock_Rule = Guid.Parse("c97f2a9c-a542-440b-a7b5-fb9e8d8aca8a");

        /// <summary>
        /// Parses to the same value as ViTrackSelfLock_Rule, because the two strings differ only in
        /// letter case, so comparing one field with the other returns true.
        /// </summary>
        public static Guid ViTrack_SelfLock = Guid.Parse("C97F2A9C-A542-440b-A7B5-FB9E8D8ACA8A");
        public static Guid ViTrack_3DMasking = Guid.Parse("80BE50C6-00BB-4b6a-A308-C146AD50F0B3");
        
        // Virtual Tour
        public static Guid VirtualTour_Rule = Guid.Parse("69FB28E0-6E6C-4e35-B1B4-33C15E0C249A");

        // PTZ Calibrator
        public static Guid PTZCalibrator_Rule = Guid.Parse("83F464FF-86C4-4ca8-9BB3-01FF3397C819");

        // System Maintenance
        public static Guid VMR_Rule = Guid.Parse("ca00b9fa-d29c-4335-9d4c-0234ca32347b");
        /// <summary>
        /// NMR_Rule and VMR_Rule above count as ForensicSearch licenses in
        /// CommonUtils.GetLicenseType. They are different Guids from the NMRRuleType and
        /// VMRRuleType values near the top.
        /// </summary>
        public static Guid NMR_Rule = Guid.Parse("a8824692-a9b2-4dc3-b1f6-6760b919e69e");

        // ASL 
        public static Guid ASL_Rule = Guid.Parse("DE608AF5-0594-4FE0-B351-13C3E6DC891A");

        // Color Rule
        public static Guid Color_Rule = Guid.Parse("5D628263-0DAF-47ff-A8F8-95EB8942E056");

        // Masking Rule
        public static Guid Masking_Rule = Guid.Parse("8B0CA7E7-C683-4cda-B43D-A7F5FF208C25");
        // Masking Rule
        public static Guid ShutdownMask_Rule = Guid.Parse("8CAD1399-120B-43B7-8D2E-F18A05773B6F");
        // license
        public static Guid SensorActivation = Guid.Parse("10F353AB-08EE-49e5-B3FE-6551E149A080");
        /// <summary>
        /// Together with SensorActivation above, each license Guid from here through RuleTest maps
        /// to a matching FeatureLicenseType in CommonUtils.GetLicenseType.
        /// </summary>
        public static Guid PlaybackIndexing = Guid.Parse("FBB9C34E-7234-4b20-BB2D-D311F6809CF4");
        public static Guid RuleRealTime = Guid.Parse("356F7F0C-053A-46a6-9448-60AE172300F6");
        public static Guid EntRuleRealTime = Guid.Parse("36390D2B-5BF8-4c59-8C66-82E8AFE78C40");

        public static Guid PTZRuleRealTime = Guid.Parse("72F2112F-4A3F-4f49-8E39-44C95E04B87C");
        public static Guid PTZEntRuleRealTime = Guid.Parse("C72F46C2-ED90-41db-8615-DD02F28B434E");
        public static Guid BusinessIntelligence = Guid.Parse("FEE9185F-056A-47b4-86DE-356575EFDEDF");
        public static Guid BUILTIN = Guid.Parse("CC82F2B8-153F-4d81-97B1-CA169DCB7A54");
        public static Guid ForensicSearch = Guid.Parse("975E307F-4761-4fd8-BFF9-4111FA100F43");
        public static Guid PTZSensorActivation = Guid.Parse("8246BAB4-99A6-41c7-827C-1F0D90F694F3");
        public static Guid SoftwareUpgrade = Guid.Parse("882DE1F3-3BDF-4821-8FA9-8CF5EE49B20B");
        public static Guid ServerRedundancy = Guid.Parse("A46ECA0E-7C46-4a0a-B0CC-FBCFFE4A688C");
        public static Guid RuleTest = Guid.Parse("57705FC4-18E6-4011-836D-AC8DB1294C16");

        // Simultaneous Analytics
        public static Guid SAVRT1 = Guid.Parse("C8860A3A-E131-4f07-9370-FE20ABA59BBD");
        /// <summary>
        /// GetLicenseType checks none of the package, support and correlation Guids from SAVRT1
        /// above to the end of the class, so passing any of them there yields NA.
        /// </summary>
        public static Guid SAVRT2 = Guid.Parse("DAE7CD12-00FB-4fea-8DA9-E381703B97F1");
        public static Guid SAVENT = Guid.Parse("0B953E01-29D7-4561-BC74-80421150AA67");
        public static Guid SAVVBI = Guid.Parse("08961C89-7C7A-4977-A070-F1CCE88288B5");
        public static Guid SAVVSQ = Guid.Parse("9C48AD7C-D435-43ce-AF6C-C2263855A16D");
        public static Guid SAVSET = Guid.Parse("9DBC4AD1-DC52-46cb-916C-FDD00853E0B5"); 
        public static Guid SAVPTZ = Guid.Parse("3862EBA9-156E-498f-AD68-DDA437E51337");

        // Off-line Basic Package
        public static Guid OFFBAS = Guid.Parse("351FEF24-9E71-46db-8329-1E13F40A4069");
        // Off-line PTZ Basic Package
        public static Guid PTZBAS = Guid.Parse("E96ACE86-FB8C-40c5-B740-17D5D1A3ED99");
        // Off-line Additional Analytics
        public static Guid OFFADD = Guid.Parse("453C6CB3-A4AE-46f2-9EBC-691B008ADE37");

        //Support Licenses
        public static Guid SUP001 = Guid.Parse("6F4B3E2F-7D9A-4059-8FA3-7B72EADBDC33");
        public static Guid SUP002 = Guid.Parse("A4C2B0B7-BE12-4ACC-AA21-65AEBD65BBDF");
        public static Guid SUP003 = Guid.Parse("FEDB85B2-CA10-426A-8FE7-9E4CD186FE27");
        public static Guid SUP004 = Guid.Parse("DCC1B912-ABDC-45C5-9BBB-A9FBDCF3B242");
        public static Guid SUP005 = Guid.Parse("299F06B7-0C4A-4C01-846C-ACEF1D53562E");

        // Sensor Co-relation Analysis
        public static Guid SAVCOR = Guid.Parse("BB6F83B1-C410-4891-8D86-AF3455C941D6");
    }
}
