/*
 * Checks the asset definitions file as AppDataModel loads it. The real file must yield the two
 * cabinets the editors select. Every slot asset and every cabinet must name an icon that
 * AppEngineConstants declares. Each looked-up asset must have at least one knob param. A file
 * whose first slotID is missing, or is written as a string, must be refused as a whole. The last
 * test edits AssetDefs.plist in the test output folder and restores it in a finally block, so
 * later loads see the real file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using Xunit;

namespace THRRemote.Tests
{
    // src/AssetDefs.plist as AppDataModel loads it
    public class AssetDefsTests
    {
        // the categories the editors look up (THREditor, THREditorTM, THREditorAcoustic)
        static readonly string[] slotCategoryIDs = { "effectCategory", "echoCategory", "reverbCategory", "effectTMCategory",
            "echoTMCategory", "reverbTMCategory", "reverbAcousticCategory" };

        // copies of the amp lists of AmpAssetSelector, AmpAssetSelectorTM and AmpAssetSelectorAcoustic, and the assets the editors name
        static readonly string[] knobAssetIDs = {
            "THR30_Carmen", "THR30_SR101", "THR10_Brit", "THR10X_Brown2", "THR30_Stealth", "THR30_JKBass2", "THR10_Aco_Dynamic1", "THR10_Flat_V",
            "THR10C_BJunior2", "THR10C_Mini", "THR30_Blondie", "THR30_FLead", "THR10X_South", "THR10_Bass_Mesa", "THR10_Aco_Tube1", "THR10_Flat_B",
            "THR10C_Deluxe", "THR10C_DC30", "THR10_Lead", "THR10_Modern", "THR10X_Brown1", "THR10_Bass_Eden_Marcus", "THR10_Aco_Condenser1", "THR10_Flat",
            "THRTM_AmpRock2150CLN2", "THRTM_AmpXTCM_BlueB", "THRTM_AmpXTCM_RedB", "THRTM_Amp5152", "THRTM_AmpRock2150DIST",
            "THRTM_AmpREI7075K", "THRTM_AmpREI7075KB", "THRTM_AmpTwoStoneSSSD", "THRTM_AmpREI8084", "THRTM_AmpREI8084B",
            "THR10_Aco_Condenser1LE", "THR10_Aco_Dynamic1LE", "THR10_Aco_Tube1LE", "THR10_Aco_Nylon1LE", "THR10_Flat_A",
            "masterVolumeControls", "masterVolumeControlsTHR2", "MIC" };

        [Fact]
        public void realFileLoadsWithTheCabinetsTheEditorsSelect()
        {
            // Each test calls initialize itself, so none of them depends on run order for the
            // model to be loaded.
            AppDataModel.Instance.initialize();

            var cabinets = AppDataModel.Instance.assetCategoryForAssetCategoryID("cabinetsCategory");
            Assert.Contains(cabinets.assets, asset => asset.engineID == "British4x12");
            Assert.Contains(cabinets.assets, asset => asset.engineID == "Vintage4x12");
        }

        [Fact]
        public void everyLookedUpAssetHasKnobsAndEveryIconIsAKnownName()
        {
            AppDataModel.Instance.initialize();
            // Collects the value of every public static field of AppEngineConstants. Each such
            // field must hold a string or null, or the cast throws.
            var iconNames = typeof(AppEngineConstants).GetFields(BindingFlags.Public | BindingFlags.Static).Select(field => (string)field.GetValue(null)).ToList();

            // Flattens the seven slot categories into one list. The list is used both for the icon
            // check and, through its engine IDs, for the knob check below.
            var slotAssets = slotCategoryIDs.SelectMany(categoryID => AppDataModel.Instance.assetCategoryForAssetCategoryID(categoryID).assets).ToList();
            foreach (var asset in slotAssets)
            {
                Assert.Contains(asset.iconName, iconNames);
            }
            foreach (var asset in AppDataModel.Instance.assetCategoryForAssetCategoryID("cabinetsCategory").assets)
            {
                Assert.Contains(asset.iconName, iconNames);
            }

            // The hand-kept amp list is joined with every slot asset's engine ID. As its message
            // says, a param with controlTypeIdentifier 2 counts as a knob. A null params list
            // fails the same way as one with no such param.
            foreach (var engineID in knobAssetIDs.Concat(slotAssets.Select(asset => asset.engineID)))
            {
                var assetParams = AppDataModel.Instance.assetParamsForAssetEngineID(engineID);
                Assert.True(assetParams != null && assetParams.Any(assetParam => assetParam.controlTypeIdentifier == 2), engineID + " has no knob params");
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("<key>slotID</key><string>0</string>")]
        public void fileWithAMissingOrWronglyTypedKeyIsRefused(string slotIDLine)
        {
            // The file is edited where the test binaries run, in AppContext.BaseDirectory.
            var path = Path.Combine(AppContext.BaseDirectory, "AssetDefs.plist");
            var realFile = File.ReadAllText(path);
            var firstSlotIDLine = "<key>slotID</key><integer>0</integer>";
            // If this exact line were absent, IndexOf would give -1 and Substring would throw.
            // This assertion fails first, with a clearer message.
            Assert.Contains(firstSlotIDLine, realFile);

            try
            {
                // the first categories (cabinets) stay valid: none of the file may be taken
                var index = realFile.IndexOf(firstSlotIDLine);
                // Only the first occurrence is replaced. An empty slotIDLine removes the key, and
                // the other case swaps the integer for a string.
                File.WriteAllText(path, realFile.Substring(0, index) + slotIDLine + realFile.Substring(index + firstSlotIDLine.Length));

                // A null result means the whole model is refused, not only the category with the
                // broken slotID.
                Assert.Null(AppDataModel.Instance.buildAppDataModel());
            }
            finally
            {
                // Puts the real text back even when an assertion above fails, so later tests load
                // the unedited file.
                File.WriteAllText(path, realFile);
            }
        }
    }
}
