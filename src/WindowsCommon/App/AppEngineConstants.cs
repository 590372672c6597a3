/*
 * Holds the icon names of the effect, reverb and cabinet assets, the suffixes that name their
 * graphic variants, and the asset name of the master volume controls, as string values other code
 * looks up by name.
 */
namespace MainApplication.WindowsCommon.App
{
    // asset icon names as the engine's AssetDefs.plist gives them, and the suffixes of their graphic variants
    public static class AppEngineConstants
    {
        public static string assetEchoIcon = "AssetIconEcho";
        public static string assetDigitalDelayIcon = "AssetIconDigitalDelay";
        public static string assetChorusIcon = "AssetIconChorus";
        public static string assetPhaserIcon = "AssetIconPhaser";
        public static string assetFlangerIcon = "AssetIconFlanger";
        public static string assetTremoloIcon = "AssetIconTremolo";
        public static string assetRoomReverbIcon = "AssetIconRoomReverb";
        public static string assetHallReverbIcon = "AssetIconHallReverb";
        public static string assetPlateReverbIcon = "AssetIconPlateReverb";
        public static string assetSpringReverbIcon = "AssetIconSpringReverb";
        /// <summary>
        /// Cabinet icons come in White and Black forms for 1x12, 2x12 and 4x12 cabinets and for the
        /// bypass.
        /// </summary>
        public static string assetOneSpeakerCabWhite = "AssetIconCab1x12White";
        public static string assetOneSpeakerCabBlack = "AssetIconCab1x12Black";
        public static string assetTwoSpeakerCabWhite = "AssetIconCab2x12White";
        public static string assetTwoSpeakerCabBlack = "AssetIconCab2x12Black";
        public static string assetFourSpeakerCabWhite = "AssetIconCab4x12White";
        public static string assetFourSpeakerCabBlack = "AssetIconCab4x12Black";
        public static string assetBypassCabWhite = "AssetIconCabBypassWhite";
        public static string assetBypassCabBlack = "AssetIconCabBypassBlack";
        public static string assetDotDelayIcon = "AssetIconDotDelay";
        public static string assetTMDelayIcon = "AssetIconTMDelay";
        public static string assetDetuneIcon = "AssetIconDetune";
        public static string assetHarmonyIcon = "AssetIconHarmony";

        public static string assetJustParamEditorIconNameSuffix = "ParamEditor";
        public static string assetBlackIconNameSuffix = "Black";
        public static string assetAcousticIconNameSuffix = "Acoustic";
        public static string assetForRetinaScreenSuffix = "@2x";

        /// <summary>
        /// Unlike the members above, this value is an asset name, not an icon name.
        /// </summary>
        public static string assetAudioOutput = "masterVolumeControlsTHR2";
    }
}
