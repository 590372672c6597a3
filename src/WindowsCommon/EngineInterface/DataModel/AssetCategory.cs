/*
 * A node of the asset-category tree: it holds its assets and child categories and links back
 * through parentCategory, so the tree can be walked both ways. Each static string is the key for
 * the field of the same name; parentCategory and parentAssetCategoryFriendlyName have no key.
 */
using System;
using System.Collections.Generic;

namespace WindowsCommon.EngineInterface.DataModel
{
    // a group of assets, possibly holding child categories
    public class AssetCategory
    {
        public static string categoryFriendlyNameKey = "categoryFriendlyName";
        public static string categoryIDKey = "categoryID";
        public static string indexInParentArrayKey = "indexInParentArray";
        public static string categoryIconKey = "categoryIconName";
        public static string childCategoriesKey = "childCategories";
        public static string assetsKey = "assets";

        public List<Asset> assets;
        public List<AssetCategory> childCategories;
        public AssetCategory parentCategory;
        public string categoryFriendlyName;
        public string categoryID;
        public int indexInParentArray;
        public string categoryIconName;
        public string parentAssetCategoryFriendlyName;
    }
}
