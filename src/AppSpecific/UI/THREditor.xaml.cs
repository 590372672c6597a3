/*
 * Builds the amp editor panel and keeps it in step with engine parameter notifications. The
 * constructor creates the child editors: amp and volume knob controllers, a cabinet catalog shown
 * in a popup, and five effect slot editors. It then registers the panel with ParamValueServer,
 * which delivers changes for the pairs in paramDefs through setParamValue. Each recognised pair
 * leads to UI work queued on the dispatcher; a preset change or a device connection also triggers
 * updateValuesFromEngine, which redraws the whole panel from the current amp and cabinet values.
 * prepareForDestruction undoes the registrations done by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MainApplication.WindowsCommon.Utilities;
using MainApplication.WindowsCommon.GraphEditor.AssetCatalog;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using WindowsCommon.EngineInterface.DataModel;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot;
using MainApplication.WindowsCommon.App.Interfaces;

namespace MainApplication.AppSpecific.UI
{
	/// <summary>
	/// Interaction logic for THREditor.xaml
	/// </summary>
	public partial class THREditor : UserControl, ParamValueContainerInterface
	{
		/// <summary>
		/// Assigned from outside this class; the firmware-started and firmware-completed handlers
		/// call it, so it must be set before those notifications arrive.
		/// </summary>
		public BlastShieldInterface blastShieldInterface;

		private AssetCatalogController cabinetAssetCatalogController;
		private KnobAssetParamEditorController knobAssetParamEditorController;
		private AmpAssetSelector ampAssetSelector;
		private KnobAssetParamEditorController volumeAssetParamEditorController;
		private KnobGraphSlotEditor compressorEditor;
		private KnobGraphSlotEditor gateEditor;
		private KnobGraphSlotEditor dynamicEffectEditor;
		private KnobGraphSlotEditor echoEditor;
		private KnobGraphSlotEditor reverbEditor;
		private bool isConnectedToTHRAcoustic;

		/// <summary>
		/// Set when a firmware update starts and cleared when it fails or completes; the disconnect
		/// handler reads it to keep the waiting label hidden while an update runs.
		/// </summary>
		private bool firmwareUpdateWasStarted = false;

		/// <summary>
		/// Unique per instance and returned by getUniqueIdentifier.
		/// </summary>
		private string guid;

		/// <summary>
		/// Each index selects an entry of paramDefs and must match that list's order; for example
		/// cabinetAssetParamIndex 4 selects ("THRGroupCab", "speakerSimulatorAsset").
		/// </summary>
		private int engineInterfaceConnectedToDeviceParamIndex = 0;
		private int firmwareUpdateStartedParamIndex = 1;
		private int firmwareUpdateFailedParamIndex = 2;
		private int firmwareUpdateCompletedParamIndex = 3;
		private int cabinetAssetParamIndex = 4;
		private int ampAssetParamIndex = 5;
		private int presetDidChangeParamIndex = 6;
		private int tunerModeActiveStateParamIndex = 7;

		/// <summary>
		/// Returned by getParamDefs as the pairs this container handles in setParamValue;
		/// reordering entries requires updating the index fields above.
		/// </summary>
		private List<(string groupID, string paramID)> paramDefs = new List<(string, string)>
		{
			("systemState", "engineInterfaceConnectedToDevice"),
			("systemState", "firmwareUpdateStarted"),
			("systemState", "firmwareUpdateFailed"),
			("systemState", "firmwareUpdateCompleted"),
			("THRGroupCab", "speakerSimulatorAsset"),
			("THRGroupAmp", "graphSlot_AssetEngineID"),
			("systemState", "presetDidChange"),
			("systemState", "tunerModeActiveState")
		};

		public THREditor(bool isConnectedToTHRAcoustic)
		{
			// Created before registration so getUniqueIdentifier already has a value when the
			// container is registered.
			guid = Guid.NewGuid().ToString();

			// Must run before any named XAML element such as waitingForDeviceLabel is touched,
			// since WPF creates those elements here.
			InitializeComponent();
			this.isConnectedToTHRAcoustic = isConnectedToTHRAcoustic;
			waitingForDeviceLabel.Visibility = Visibility.Hidden;
			// Undone by unregisterContainer in prepareForDestruction.
			ParamValueServer.Instance.register(this);

			ampAssetSelector = new AmpAssetSelector();
			ampAssetSelectorContainer.Children.Add(ampAssetSelector);

			knobAssetParamEditorController = new KnobAssetParamEditorController();
			ampAssetParamEditorContainer.Children.Add(knobAssetParamEditorController);
			// Width 55.6 and height 105, the same sizes passed to every slot editor below.
			knobAssetParamEditorController.uIConfigurationData = (55.6f, 105);
			knobAssetParamEditorController.groupID = "THRGroupAmp";
			// Starts on this amp asset until updateValuesFromEngine or an amp notification syncs
			// it to the engine's value.
			knobAssetParamEditorController.syncToAsset("THR10C_Deluxe");

			// The catalog is built only when the category exists; its view goes into popupGrid,
			// which cabinetButtonClicked reveals by opening assetCatalogPopup.
			AssetCategory? cabinetCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("cabinetsCategory");
			if (cabinetCategory != null)
			{
				AssetCatalogView assetCatalogView = new AssetCatalogView();
				cabinetAssetCatalogController = assetCatalogView.assetCatalogController;
				// "British4x12" is passed along with the group; customParamID routes selections to
				// speakerSimulatorAsset, the same pair that paramDefs entry 4 listens for.
				cabinetAssetCatalogController.setAssets(cabinetCategory.assets, "British4x12", "THRGroupCab");
				cabinetAssetCatalogController.customParamID = "speakerSimulatorAsset";
				// Every catalog animation is set to zero so list changes inside the popup appear
				// at once.
				cabinetAssetCatalogController.animationDurSiblingAutoPositionDuringDrag = TimeSpan.FromSeconds(0);
				cabinetAssetCatalogController.animationDurViewPositionOnDragEnd = TimeSpan.FromSeconds(0);
				cabinetAssetCatalogController.animationDurViewDeleted = TimeSpan.FromSeconds(0);
				cabinetAssetCatalogController.animationDurNewChildHighlight = TimeSpan.FromSeconds(0);
				cabinetAssetCatalogController.animationDurSlotRecalc = TimeSpan.FromSeconds(0);
				cabinetAssetCatalogController.animationDurIncreaseValue = TimeSpan.FromSeconds(0);
				popupGrid.Children.Add(assetCatalogView);
			}

			volumeAssetParamEditorController = new KnobAssetParamEditorController();
			volumeAssetParamEditorContainer.Children.Add(volumeAssetParamEditorController);
			volumeAssetParamEditorController.uIConfigurationData = (55.6f, 105);
			volumeAssetParamEditorController.groupID = "THRIIGroupVolume";
			volumeAssetParamEditorController.syncToAsset("masterVolumeControlsTHR2");
			// The volume knobs are enabled only while a device is connected and are dimmed to 0.4
			// opacity otherwise; updateValuesFromEngine and the connection handler apply the same
			// rule.
			bool isConnectedToDevice = EngineInterfaceUtils.isConnectedToDevice();
			volumeAssetParamEditorController.IsEnabled = isConnectedToDevice;
			if (!isConnectedToDevice) { volumeAssetParamEditorContainer.Opacity = 0.4; }
			else { volumeAssetParamEditorContainer.Opacity = 1; }

			compressorEditor = new KnobGraphSlotEditor();
			compressorAssetParamEditorContainer.Children.Add(compressorEditor);
			// Compressor and gate take no asset category and are always created; the effect, echo
			// and reverb editors are created only when their category is found, so those fields
			// can stay null.
			compressorEditor.configure(slotTitle: "COMPRESSOR", groupID: "THRGroupFX1Compressor", assetCategory: null, uiConfigurationDataWidth: 55.6f, uiConfigurationDataHeight: 105);

			gateEditor = new KnobGraphSlotEditor();
			gateAssetParamEditorContainer.Children.Add(gateEditor);
			gateEditor.configure(slotTitle: "GATE", groupID: "THRGroupGate", assetCategory: null, uiConfigurationDataWidth: 55.6f, uiConfigurationDataHeight: 105);

			AssetCategory? dynamicEffectCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("effectCategory");
			if (dynamicEffectCategory != null)
			{
				dynamicEffectEditor = new KnobGraphSlotEditor();
				effectAssetParamEditorContainer.Children.Add(dynamicEffectEditor);
				dynamicEffectEditor.configure(slotTitle: "EFFECT", groupID: "THRGroupFX2Effect", assetCategory: dynamicEffectCategory, uiConfigurationDataWidth: 55.6f, uiConfigurationDataHeight: 105);
			}

			AssetCategory? echoCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("echoCategory");
			if (echoCategory != null)
			{
				echoEditor = new KnobGraphSlotEditor();
				echoAssetParamEditorContainer.Children.Add(echoEditor);
				echoEditor.configure(slotTitle: "ECHO", groupID: "THRGroupFX3EffectEcho", assetCategory: echoCategory, uiConfigurationDataWidth: 55.6f, uiConfigurationDataHeight: 105);
                // Only the echo editor's catalog popup gets a fixed height of 200.
                echoEditor.assetCatalogPopup.Height = 200;
			}

			AssetCategory? reverbCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("reverbCategory");
			if (reverbCategory != null)
			{
				reverbEditor = new KnobGraphSlotEditor();
				reverbAssetParamEditorContainer.Children.Add(reverbEditor);
				reverbEditor.configure(slotTitle: "REVERB", groupID: "THRGroupFX4EffectReverb", assetCategory: reverbCategory, uiConfigurationDataWidth: 55.6f, uiConfigurationDataHeight: 105);
			}
		}

		/// <summary>
		/// Unregisters the container first, then each child control; every child is null-checked
		/// because the category-dependent editors may never have been created.
		/// </summary>
		public void prepareForDestruction()
		{
			ParamValueServer.Instance.unregisterContainer(this);
			if (knobAssetParamEditorController != null) { knobAssetParamEditorController.unregisterAllControls(); }
			if (volumeAssetParamEditorController != null) { volumeAssetParamEditorController.unregisterAllControls(); }
			if (compressorEditor != null) { compressorEditor.prepareForDestruction(); }
			if (gateEditor != null) { gateEditor.prepareForDestruction(); }
			if (dynamicEffectEditor != null) { dynamicEffectEditor.prepareForDestruction(); }
			if (echoEditor != null) { echoEditor.prepareForDestruction(); }
			if (reverbEditor != null) { reverbEditor.prepareForDestruction(); }
		}

		/// <summary>
		/// Opens the cabinet popup and scrolls the current selection into view; an index of 0 or
		/// below skips scrolling.
		/// </summary>
		public void cabinetButtonClicked(object sender, RoutedEventArgs e)
		{
			assetCatalogPopup.IsOpen = true;

			int indexOfCurrentAsset = cabinetAssetCatalogController.indexOfActiveSelectedSlot();
			if (indexOfCurrentAsset > 0) { cabinetAssetCatalogController.scrollChildIntoView(indexOfCurrentAsset); }
		}

		/// <summary>
		/// Each of the nine listed amp IDs hides the cabinet controls; any other ID, such as
		/// "THR10C_Deluxe", shows them. For example "THR10_Flat" disables the button, sets its
		/// opacity to 0, hides label and marker, and closes the popup so it cannot stay open behind
		/// a hidden button. Hidden keeps layout space, so the panel does not reflow.
		/// </summary>
		private void updateSpeakerControlsForAmpAssetEngineID(string ampAssetEngineID)
		{
			if (ampAssetEngineID == "THR30_JKBass2"
				|| ampAssetEngineID == "THR10_Aco_Dynamic1"
				|| ampAssetEngineID == "THR10_Flat_V"
				|| ampAssetEngineID == "THR10_Bass_Mesa"
				|| ampAssetEngineID == "THR10_Aco_Tube1"
				|| ampAssetEngineID == "THR10_Flat_B"
				|| ampAssetEngineID == "THR10_Bass_Eden_Marcus"
				|| ampAssetEngineID == "THR10_Aco_Condenser1"
				|| ampAssetEngineID == "THR10_Flat")
			{
				// Hide the cabinet controls
				cabinetButton.IsEnabled = false;
				cabinetButton.Opacity = 0;
				cabinetLabel.Visibility = Visibility.Hidden;
				cabinetMarker.Visibility = Visibility.Hidden;
				assetCatalogPopup.IsOpen = false;
			}
			else
			{
				// Show the cabinet controls
				cabinetButton.IsEnabled = true;
				cabinetButton.Opacity = 1;
				cabinetLabel.Visibility = Visibility.Visible;
				cabinetMarker.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Scans the cabinet assets for the matching engineID. The button image uses the
		/// graph-editor icon mapped from the catalog icon name, or the asset's own icon name when
		/// no mapping exists. With no match, the image and label are left unchanged.
		/// </summary>
		private void updateCabinetImageForCabinetAssetEngineID(string cabinetAssetEngineID)
		{
			AssetCategory? cabinetCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("cabinetsCategory");
			if (cabinetCategory != null)
			{
				foreach (Asset asset in cabinetCategory.assets)
				{
					if (asset.engineID == cabinetAssetEngineID)
					{
						string? graphEditorIconNameForCatalogIconName = AppSpecificUtils.graphEditorIconNameForCatalogIconName(asset.iconName);
						if (graphEditorIconNameForCatalogIconName != null)
						{
							buttonImage.Source = new BitmapImage(new Uri(AppSpecificUtils.uRIStringForAssetResourceName(graphEditorIconNameForCatalogIconName)));
						}
						else
						{
							buttonImage.Source = new BitmapImage(new Uri(AppSpecificUtils.uRIStringForAssetResourceName(asset.iconName)));
						}

						cabinetLabel.Text = asset.friendlyNameLong;
						cabinetLabel.Foreground = Brushes.Black;
					}
				}

				// Runs whether or not an asset matched, so the catalog selection always follows
				// the engine value.
				cabinetAssetCatalogController.updateAssetSelection(cabinetAssetEngineID);

				int indexOfCurrentAsset = cabinetAssetCatalogController.indexOfActiveSelectedSlot();
				if (indexOfCurrentAsset > 0) { cabinetAssetCatalogController.scrollChildIntoView(indexOfCurrentAsset); }
			}
		}

		/// <summary>
		/// Reads both asset strings on the calling thread, then queues all element changes on the
		/// application dispatcher, because WPF elements may only be touched by the thread that owns
		/// them; this lets setParamValue call it from any thread.
		/// </summary>
		public void updateValuesFromEngine()
		{
			string theCabinetAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[cabinetAssetParamIndex].groupID, paramDefs[cabinetAssetParamIndex].paramID);
			string theAmpAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[ampAssetParamIndex].groupID, paramDefs[ampAssetParamIndex].paramID);

			Application.Current.Dispatcher.BeginInvoke((Action) (() =>
			{
				updateSpeakerControlsForAmpAssetEngineID(theAmpAsset);
				updateCabinetImageForCabinetAssetEngineID(theCabinetAsset);

				// Pulls current knob values from the engine and then re-syncs the knobs to the amp
				// asset read above.
				knobAssetParamEditorController.syncToEngine();
				knobAssetParamEditorController.syncToAsset(theAmpAsset);

				if (volumeAssetParamEditorController != null)
				{
					bool isConnectedToDevice = EngineInterfaceUtils.isConnectedToDevice();
					volumeAssetParamEditorController.IsEnabled = isConnectedToDevice;
					if (!isConnectedToDevice) { volumeAssetParamEditorContainer.Opacity = 0.4; }
					else { volumeAssetParamEditorContainer.Opacity = 1; }
					volumeAssetParamEditorController.syncToEngine();
				}
			}));
		}

		public void processPostRegistration()
		{
		}

		public void sendValuesToEngine()
		{
		}

		public void setEditState(ParamValueEditState editState)
		{
		}

		/// <summary>
		/// Compares the incoming pair with the paramDefs entries in a fixed order and acts on the
		/// first match. Most branches only queue work with BeginInvoke, so the method returns
		/// before the UI changes. Unknown pairs are ignored and still return success; the only
		/// other result is wrongValueType for a non-bool connection value.
		/// </summary>
		public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
		{
			if (paramDefs[firmwareUpdateStartedParamIndex].groupID == groupID && paramDefs[firmwareUpdateStartedParamIndex].paramID == paramID)
			{
				Application.Current.Dispatcher.BeginInvoke((Action) delegate
				{
					// Hides the waiting label, sets the update flag and shows the blast shield
					// with the text "Updating firmware".
					waitingForDeviceLabel.Visibility = Visibility.Hidden;
					firmwareUpdateWasStarted = true;

					blastShieldInterface.showBlastShield("Updating firmware", true);
				});
			}
			else if (paramDefs[firmwareUpdateFailedParamIndex].groupID == groupID && paramDefs[firmwareUpdateFailedParamIndex].paramID == paramID)
			{
				Application.Current.Dispatcher.BeginInvoke((Action) delegate
				{
					// Clearing the flag lets a later disconnect show the waiting label again.
					MessageBox.Show("Firmware Update failed. Please try again.");
					firmwareUpdateWasStarted = false;
				});
			}
			else if (paramDefs[tunerModeActiveStateParamIndex].groupID == groupID && paramDefs[tunerModeActiveStateParamIndex].paramID == paramID)
			{
				Application.Current.Dispatcher.BeginInvoke((Action) delegate
				{
					// Any tuner state change closes the cabinet popup, whatever the value.
					assetCatalogPopup.IsOpen = false;
				});
			}
			else if (paramDefs[presetDidChangeParamIndex].groupID == groupID && paramDefs[presetDidChangeParamIndex].paramID == paramID)
			{
				// Called directly because updateValuesFromEngine does its own dispatching.
				updateValuesFromEngine();
			}
			else if (paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID == groupID && paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID == paramID)
			{
				// If value is the bool we are expecting
				if (value is bool)
				{
					// If value is true (i.e., device is connected)
					if (Convert.ToBoolean(value))
					{
						// The tuner state is read on the calling thread before queuing; when the
						// tuner is active the popup is closed as part of the same queued work.
						bool tunerIsActive = EngineInterfaceUtils.tunerModeIsActive();
						Application.Current.Dispatcher.BeginInvoke((Action) delegate
						{
							volumeAssetParamEditorController.IsEnabled = true;
							volumeAssetParamEditorContainer.Opacity = 1;
							waitingForDeviceLabel.Visibility = Visibility.Hidden;

							if (tunerIsActive)
							{
								assetCatalogPopup.IsOpen = false;
							}
						});

						// Queued after the enabling block at equal priority, so the dispatcher
						// runs the enabling first and the refresh second.
						updateValuesFromEngine();
					}
					// If value is false (i.e., device is not connected)
					else
					{
						Application.Current.Dispatcher.BeginInvoke((Action) delegate
						{
							volumeAssetParamEditorController.IsEnabled = false;
							volumeAssetParamEditorContainer.Opacity = 0.4;
							// Keeps the waiting label hidden while the firmware update flag is
							// set.
							if (!firmwareUpdateWasStarted)
							{
								waitingForDeviceLabel.Visibility = Visibility.Visible;
							}
						});
					}
				}
				// If value is not the bool we are expecting
				else
				{
					// Logs the mismatch and reports wrongValueType to the server without changing
					// the UI.
					Console.WriteLine("!!!THREditor.setParamValue: wrong value type received for group ID " + paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID + " and param ID " + paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID + "!!!");
					return EngineInterfaceError.wrongValueType;
				}
			}
			else if (paramDefs[firmwareUpdateCompletedParamIndex].groupID == groupID && paramDefs[firmwareUpdateCompletedParamIndex].paramID == paramID)
			{
				Application.Current.Dispatcher.BeginInvoke((Action) delegate
				{
					// Hides the blast shield and clears the update flag after the message box is
					// dismissed.
					MessageBox.Show("The firmware was successfully transferred to your THR amp and THR is now reprogramming itself. THR will turn off automatically when the update is complete, at which time you may turn it back on.");

					blastShieldInterface.hideBlastShield();
					firmwareUpdateWasStarted = false;
				});
			}
			else if (paramDefs[ampAssetParamIndex].groupID == groupID && paramDefs[ampAssetParamIndex].paramID == paramID)
			{
				Application.Current.Dispatcher.BeginInvoke((Action) delegate
				{
					// The value is turned into a string and used as an amp ID; for example
					// "THR10_Bass_Mesa" hides the cabinet controls and resyncs the amp knobs to
					// that asset.
					updateSpeakerControlsForAmpAssetEngineID(value.ToString());
					knobAssetParamEditorController.syncToAsset(value.ToString());
				});
			}
			else if (paramDefs[cabinetAssetParamIndex].groupID == groupID && paramDefs[cabinetAssetParamIndex].paramID == paramID)
			{
				Application.Current.Dispatcher.BeginInvoke((Action) delegate
				{
					// Redraws the cabinet image, label and catalog selection for the new cabinet
					// ID.
					updateCabinetImageForCabinetAssetEngineID(value.ToString());
				});
			}

			return EngineInterfaceError.success;
		}

		public object getParamValue(string groupID, string paramID)
		{
			return null;
		}

		/// <summary>
		/// Returns the field's list itself rather than a copy, so a caller that changes it also
		/// changes this container's defs.
		/// </summary>
		public List<(string groupID, string paramID)> getParamDefs()
		{
			return paramDefs;
		}

		/// <summary>
		/// The same value is returned for the lifetime of the instance.
		/// </summary>
		public string getUniqueIdentifier()
		{
			return guid;
		}
	}
}
