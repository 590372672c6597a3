/*
 * Holds one asset's names, engine ID, icon name, position in its parent's list and parameter list.
 * Each static string is the key for the field of matching name, with parameters under
 * "parameters". parentCategory, the link back up the category tree, has no key.
 */
using System;
using System.Collections.Generic;

namespace WindowsCommon.EngineInterface.DataModel
{
    // an amp, cabinet or effect the engine offers, with its parameters
    public class Asset
    {
        public static string friendlyNameShortKey = "friendlyNameShort";
        public static string friendlyNameLongKey = "friendlyNameLong";
        public static string engineIDKey = "engineID";
        public static string indexInParentArrayKey = "indexInParentArray";
        public static string iconNameKey = "iconName";
        public static string assetParametersKey = "parameters";

        public string friendlyNameShort;
        public string friendlyNameLong;
        public string engineID;
        public int indexInParentArray;
        public string iconName;
        public List<AssetParam> parameters;
        public AssetCategory parentCategory;
    }
}
