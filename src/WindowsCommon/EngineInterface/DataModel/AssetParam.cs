/*
 * Holds one asset parameter's description as plain fields: three value ranges, step settings,
 * curve, format and image-list identifiers, display flags, and links to its parent asset and
 * parent parameter. Each static string names the key of one field; parentAssetEngineID and
 * parentAssetFriendlyName have none.
 */
using System;

namespace WindowsCommon.EngineInterface.DataModel
{
    // one parameter of an asset, as AppDataModel reads it from AssetDefs.plist
    public class AssetParam
    {
        /// <summary>
        /// Each key string equals its field's name; only parentParamSymbolicIDKey and
        /// groupIDOverrideValueKey have constant names that differ from that string with Key added.
        /// </summary>
        public static string controlTypeIdentifierKey = "controlTypeIdentifier";
        public static string controlValueMinKey = "controlValueMin";
        public static string controlValueMaxKey = "controlValueMax";
        public static string displayCurveIdentifierKey = "displayCurveIdentifier";
        public static string displayNameKey = "displayName";
        public static string displayValueMinKey = "displayValueMin";
        public static string displayValueMaxKey = "displayValueMax";
        public static string imageListIdentifierKey = "imageListIdentifier";
        public static string isIntParamKey = "isIntParam";
        public static string minEngineValueKey = "minEngineValue";
        public static string maxEngineValueKey = "maxEngineValue";
        public static string paramCurveIdentifierKey = "paramCurveIdentifier";
        public static string engineIDKey = "engineID";
        public static string slotIDKey = "slotID";
        public static string stepCountKey = "stepCount";
        public static string valueDisplayFormatIdentifierKey = "valueDisplayFormatIdentifier";
        public static string valueImageListIdentifierKey = "valueImageListIdentifier";
        public static string showOffForMinControlValueKey = "showOffForMinControlValue";
        public static string showOffForMaxControlValueKey = "showOffForMaxControlValue";
        public static string constrainEngineValuesByStepValueKey = "constrainEngineValuesByStepValue";
        public static string canBeExternallyBoundKey = "canBeExternallyBound";
        public static string childCountKey = "childCount";
        public static string indexInParentArrayKey = "indexInParentArray";
        /// <summary>
        /// The string is "parentParamEngineID", the key of the parentParamEngineID field, whatever
        /// the constant is called.
        /// </summary>
        public static string parentParamSymbolicIDKey = "parentParamEngineID";
        public static string stepValueKey = "stepValue";
        public static string groupIDOverrideValueKey = "groupIDOverride";

        public int controlTypeIdentifier;
        /// <summary>
        /// Three min/max pairs sit side by side, for control, display and engine values; nothing in
        /// this class converts between them or checks that min is below max.
        /// </summary>
        public float controlValueMin;
        public float controlValueMax;
        public int displayCurveIdentifier;
        public string displayName;
        public float displayValueMin;
        public float displayValueMax;
        public int imageListIdentifier;
        public bool isIntParam;
        public float minEngineValue;
        public float maxEngineValue;
        public int paramCurveIdentifier;
        public string engineID;
        public string parentAssetEngineID;
        public int slotID;
        public int stepCount;
        public int valueDisplayFormatIdentifier;
        public int valueImageListIdentifier;
        public string parentAssetFriendlyName;
        public bool showOffForMinControlValue;
        public bool showOffForMaxControlValue;
        /// <summary>
        /// constrainEngineValuesByStepValue is one flag beside stepValue and stepCount; the class
        /// itself applies none of them.
        /// </summary>
        public bool constrainEngineValuesByStepValue;
        public bool canBeExternallyBound;
        public int childCount;
        public int indexInParentArray;
        public string parentParamEngineID;
        public float stepValue;
        public string groupIDOverride;
    }
}
