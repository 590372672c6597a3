/*
 * Loads a tree of asset categories, assets and their parameters from the AssetDefs.plist property
 * list into one shared instance, and answers lookups over that tree by category ID or engine ID.
 * initialize must run first. buildAppDataModel walks the Categories array, and for each entry a
 * validator checks the dictionary before a matching builder turns it into an object, recursing
 * into child categories, assets and parameters. Any invalid entry at any depth makes the whole
 * build return null. linkHierarchy then walks the finished tree and sets the parentCategory
 * back-pointers. The public lookups search the stored list depth-first and return null both when
 * nothing matches and when the model was never built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsCommon;
using WindowsCommon.EngineInterface.DataModel;

namespace MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3
{
    /// <summary>
    /// Sealed, with only a private constructor, so the object in _instance is the only one there
    /// is. Its state is the theAppDataModel list, which stays null until initialize succeeds.
    /// </summary>
    public sealed class AppDataModel
    {
        /// <summary>
        /// Created by the static field initializer when the type is first used. The runtime runs
        /// that initializer once, so every Instance read returns this same object.
        /// </summary>
        static readonly AppDataModel _instance = new AppDataModel();
        /// <summary>
        /// The only way to reach the model from outside. It returns the same object for the life of
        /// the process, whether or not initialize has run.
        /// </summary>
        public static AppDataModel Instance
        {
            get { return _instance;}
        }

        /// <summary>
        /// It does no work, so the instance holds no data until initialize is called.
        /// </summary>
        AppDataModel () // private constructor
        {}

        /// <summary>
        /// Root categories in plist order. This is null before initialize, and also after a build
        /// that found invalid data. The lookups treat null as an empty list.
        /// </summary>
        List<AssetCategory> theAppDataModel;

        /// <summary>
        /// Must be called before any lookup can return a result. Calling it again reloads the plist
        /// and replaces the whole list, so objects returned earlier stay attached to the old tree.
        /// </summary>
        public void initialize()
        {
            theAppDataModel = buildAppDataModel ();

            // Runs after the build because back-pointers can only be set once every category and
            // asset exists. If the build returned null, this call only logs.
            linkHierarchy ();
        }
        
        /// <summary>
        /// Sets parent back-pointers across the whole tree, one root at a time. Root categories are
        /// never given a parentCategory here, because only children and assets are assigned one.
        /// </summary>
        void linkHierarchy ()
        {
            // Covers the failed-build case, so the walk below never enumerates null.
            if (theAppDataModel == null)
            {
                Console.WriteLine ("!!!AppDataModel.linkHierarchy called when theAppDataModel is null!!!");
                return;
            }
            
            foreach (var assetCategory in theAppDataModel)
            {
                setParentPointers (assetCategory);
            }
        }
        
        /// <summary>
        /// Recursive pre-order walk. It points every asset of this category and every direct child
        /// category at this category, then descends into each child. Example: root A with child B
        /// holding asset x gives x.parentCategory = B and B.parentCategory = A.
        /// </summary>
        void setParentPointers (AssetCategory assetCategory)
        {
            // A null list is normal here, not an error. The builder leaves assets and
            // childCategories null when the plist has none, and reaching such a leaf ends the
            // recursion.
            if (assetCategory.assets != null && assetCategory.assets.Count > 0)
            {
                foreach (var asset in assetCategory.assets)
                {
                    asset.parentCategory = assetCategory;
                }
            }
            
            if (assetCategory.childCategories != null && assetCategory.childCategories.Count > 0)
            {
                foreach (var childCategory in assetCategory.childCategories)
                {
                    childCategory.parentCategory = assetCategory;
                    
                    setParentPointers (childCategory);
                }
            }
        }
        
        /// <summary>
        /// Returns the first category at any depth whose categoryID equals the argument, using
        /// string ==, so the match is ordinal and case-sensitive. Each root is tested before its
        /// descendants, and all of a root's descendants are searched before the next root. With
        /// duplicate IDs, the first one in that depth-first order wins.
        /// </summary>
        public AssetCategory assetCategoryForAssetCategoryID (String categoryID)
        {
            // The ?? gives an empty loop when initialize has not run or the build failed, so the
            // method returns null instead of throwing.
            foreach (var assetCategory in theAppDataModel ?? new List<AssetCategory>())
            {
                if (assetCategory.categoryID == categoryID)
                {
                    return assetCategory;
                }
                else
                {
                    // The root itself did not match, so its whole subtree is searched before
                    // moving on to the next root.
                    var matchingCategory = searchAssetCategoryWithAssetCategoryID (assetCategory, categoryID);
                    // A non-null result already carries the matching ID, and returning here stops
                    // the search at the first hit.
                    if (matchingCategory != null && matchingCategory.categoryID == categoryID)
                    {
                        return matchingCategory;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns the category that directly holds the asset with the matching engineID, not the
        /// root above it. Example: root A has child B, and asset x is in B; asking for x's engineID
        /// returns B.
        /// </summary>
        public AssetCategory assetCategoryForAssetEngineID (String engineID)
        {
            foreach (var assetCategory in theAppDataModel ?? new List<AssetCategory>())
            {
                var searchResult = searchAssetCategoryWithAssetEngineID (assetCategory, engineID);
                
                // The first root whose subtree holds the asset wins, and later roots are not
                // searched.
                if (searchResult != null)
                {
                    return searchResult;
                }
            }
            
            return null;
        }
        
        /// <summary>
        /// Searches only the descendants of the given category, never the category itself, which is
        /// why the caller compares the root first. Each child is checked before its own subtree,
        /// and the first match at any depth returns. Returns null when the category has no children
        /// or no descendant matches.
        /// </summary>
        AssetCategory searchAssetCategoryWithAssetCategoryID (AssetCategory assetCategory, String assetCategoryID)
        {
            if (assetCategory.childCategories != null && assetCategory.childCategories.Count > 0)
            {
                foreach (var childCategory in assetCategory.childCategories)
                {
                    if (childCategory.categoryID == assetCategoryID)
                    {
                        return childCategory;
                    }
                    else
                    {
                        var result = searchAssetCategoryWithAssetCategoryID (childCategory, assetCategoryID);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Checks this category's own assets before any child, then recurses into the children in
        /// order. A matching asset placed higher in the tree is therefore found before one deeper
        /// down. Returns the category holding the matching asset, or null.
        /// </summary>
        AssetCategory searchAssetCategoryWithAssetEngineID (AssetCategory assetCategory, String engineID)
        {
            // A null assets list means the plist gave this category no assets, since the builder
            // creates the list only when adding the first asset.
            if (assetCategory.assets != null)
            {
                foreach (var asset in assetCategory.assets)
                {
                    // Ordinal, case-sensitive comparison. A null argument matches no asset,
                    // because the validator requires every built asset to have a string engineID.
                    if (asset.engineID == engineID)
                    {
                        return assetCategory;
                    }
                }
            }

            if (assetCategory.childCategories != null && assetCategory.childCategories.Count > 0)
            {
                foreach(var childCategory in assetCategory.childCategories)
                {
                    var categoryFromChild = searchAssetCategoryWithAssetEngineID (childCategory, engineID);
                    if (categoryFromChild != null)
                    {
                        return categoryFromChild;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Works in two passes. The first finds the holding category, and the second scans that
        /// category's assets again to pick out the matching asset and return its parameters list.
        /// Returns null both when no asset matches and when the asset had no parameters in the
        /// plist, because that list is created only for the first parameter.
        /// </summary>
        public List<AssetParam> assetParamsForAssetEngineID (String engineID)
        {
            var assetCategory = assetCategoryForAssetEngineID (engineID);
            if (assetCategory != null)
            {
                // assets cannot be null here, because the search above returns a category only
                // when it found the asset in this same list.
                foreach (var asset in assetCategory.assets)
                {
                    if (asset.engineID == engineID)
                    {
                        return asset.parameters;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Looks up the asset by engineID, then returns the first parameter whose own engineID
        /// equals paramID. Returns null when the asset is unknown, has no parameters, or has no
        /// such parameter.
        /// </summary>
        public AssetParam assetParamForAssetEngineID (String engineID, String paramID)
        {
            var assetParams = assetParamsForAssetEngineID (engineID);
            if (assetParams != null)
            {
                foreach (var assetParam in assetParams)
                {
                    // Parameters keep plist order, so if two parameters of one asset share an
                    // engineID, the earlier one is returned.
                    if (assetParam.engineID == paramID)
                    {
                        return assetParam;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads AssetDefs.plist through PListWrapper and builds one AssetCategory for each entry
        /// of its top-level Categories array, keeping file order. If any category, or anything
        /// nested in it, fails validation, the partial list is dropped and null is returned. This
        /// method only returns the list. initialize is what stores it and links the parents.
        /// </summary>
        public List<AssetCategory> buildAppDataModel ()
        {
            List<AssetCategory> assetCategories = new List<AssetCategory> ();
            
            PListWrapper appDataModelFile = new PListWrapper();
            appDataModelFile.Load ("AssetDefs.plist");
            
            // dynamic defers the enumeration and the cast below to run time. An element that is
            // not a Dictionary<String, Object> therefore throws InvalidCastException rather than
            // being reported as corrupt.
            dynamic categories = appDataModelFile["Categories"];
            
            foreach (var catDict in categories)
            {
                Dictionary<String, Object> assetCategoryDict = (Dictionary<String, Object>) catDict;
                
                AssetCategory assetCategoryFromCatDict = assetCategoryFromDictionary (assetCategoryDict);
                if (assetCategoryFromCatDict == null)
                {
                    Console.WriteLine ("!!!AssetDefs.plist appears to be corrupt. Failed to create AppDataModel!!!");
                    // One bad category discards every category built so far.
                    return null;
                }
                
                assetCategories.Add (assetCategoryFromCatDict);
            }
            // An empty Categories array yields an empty, non-null list, which initialize stores as
            // a valid but empty model.
            return assetCategories;        
        }

        /// <summary>
        /// Builds a category from sourceDict and appends it to parentCategory.childCategories,
        /// creating that list on first use, and copies the parent's friendly name into the child.
        /// parentCategory is passed by ref, but only its members are changed, so the caller's
        /// variable still points at the same object.
        /// </summary>
        bool addChildAssetCategoryToParentAssetCategory (Dictionary<String, Object> sourceDict, ref AssetCategory parentCategory)
        {
            AssetCategory assetCategory = assetCategoryFromDictionary (sourceDict);
            // Returns before touching the parent, so a false result never leaves a half-added
            // child.
            if (assetCategory == null)
            {
                return false;
            }
            
            if (parentCategory.childCategories == null)
            {
                parentCategory.childCategories = new List<AssetCategory> ();
            }
            
            parentCategory.childCategories.Add (assetCategory);

            // This is the parent's name as read from the plist at build time. The parentCategory
            // object pointer is set later, by linkHierarchy.
            assetCategory.parentAssetCategoryFriendlyName = parentCategory.categoryFriendlyName;

            return true;
        }
        
        /// <summary>
        /// Turns one category dictionary into an AssetCategory after validating its keys and value
        /// types, then recursively builds its child categories and assets. A failure anywhere
        /// below, in a child category, an asset or a parameter, returns null. That null travels up
        /// until buildAppDataModel drops the whole model. Lists stay null when the plist has no
        /// entries for them.
        /// </summary>
        AssetCategory assetCategoryFromDictionary (Dictionary<String, Object> dictionary)
        {
            if (!dictionaryIsValidAssetCategorySource (dictionary))
            {
                Console.WriteLine ("!!!DataModelBuilder.assetCategoryFromDictionary: received dictionary does not contain the required keys for creating an AssetCategory object. Please see AssetCategory.cs!!!");
                return null;
            }

            AssetCategory assetCategory = new AssetCategory ();
            
            // These casts cannot fail on a missing key or a wrong type, because the validator
            // above has checked each key's presence and type.
            assetCategory.categoryFriendlyName = (String)dictionary [AssetCategory.categoryFriendlyNameKey];
            assetCategory.categoryID = (String)dictionary [AssetCategory.categoryIDKey];
            // The unboxing (int) cast works only because valueIsInt demanded a boxed int. A boxed
            // long would throw here.
            assetCategory.indexInParentArray = (int)dictionary [AssetCategory.indexInParentArrayKey];

            // OPTIONAL: clients should set category icon to the icon for the first descendent Asset with a non-zero-length iconName
            if (dictionary.ContainsKey (AssetCategory.categoryIconKey))
            {
                assetCategory.categoryIconName = (String)dictionary [AssetCategory.categoryIconKey];
            }

            // child categories can be specified with key 'childCategories'. These must be dictionaries that define categories only --no parameters may be specified within categories -- all parameters must belong to assets
            if (dictionary.ContainsKey(AssetCategory.childCategoriesKey) == true && valueIsEmptyArray (dictionary[AssetCategory.childCategoriesKey]) == false)
            {
                // Children are added in plist order. The indexInParentArray value read from the
                // plist is stored as is and never compared with this position.
                foreach (var catDict in (List < Object > )dictionary[AssetCategory.childCategoriesKey])
                {
                    // IErr: cannot implicitly convert sourceDict to an Dictionary<string, object>, and yet I need to access child dictionary keys, so this works...
                    var childDictionary = (Dictionary < String, Object > ) catDict;
                    var childCategory = assetCategoryFromDictionary (childDictionary);
                    // A child that fails validation makes this whole category fail, so no partly
                    // built category is returned.
                    if (childCategory == null)
                    {
                        return null;
                    }
                    
                    if (addChildAssetCategoryToParentAssetCategory (childDictionary, ref assetCategory) == false) // ugh, why can't I reference a property? Doing so complains this can only be passed as a ref or out
                    {
                        return null;
                    }
                }
            }
            
            // assets are defined in the 'assets' key. Each asset belongs to this category (assetCategory) that I'm currently defining
            if (dictionary.ContainsKey(AssetCategory.assetsKey) == true && valueIsEmptyArray (dictionary[AssetCategory.assetsKey]) == false)
            {
                // Each element must be a Dictionary<String, Object>. The validator checked only
                // the list's type, so an element of another type throws InvalidCastException here
                // instead of returning null.
                foreach (var assetDict in (List < Object > )dictionary[AssetCategory.assetsKey])
                {
                    // assetFromDictionary takes a Dictionary<String, Object>
                    var asset = assetFromDictionary  ((Dictionary < String, Object > )assetDict);
                    if (asset == null)
                    {
                        return null;
                    }
                    
                    // create the 'assets' member array if it's null
                    if (assetCategory.assets == null)
                    {
                        assetCategory.assets = new List<Asset> ();
                    }

                    // add asset to the parent assetCategory's array of assets
                    assetCategory.assets.Add (asset);
                }
            }
            
            return assetCategory;
        }
        
        /// <summary>
        /// Builds one Asset once dictionaryIsValidAssetSource approves the dictionary. It returns
        /// null when validation fails or when any of its parameters fails, which also fails the
        /// enclosing category. Each parameter receives this asset's engineID and long friendly
        /// name, so it can refer back to its asset by value.
        /// </summary>
        Asset assetFromDictionary (Dictionary<String, Object> dictionary)
        {
            // The validator has already logged which key was missing or mistyped, so this returns
            // null without logging again.
            if (!dictionaryIsValidAssetSource (dictionary))
            {
                return null;
            }
   
            Asset asset = new Asset ();
   
            // REQUIRED values:
            asset.friendlyNameShort = (String)dictionary [Asset.friendlyNameShortKey];
            asset.friendlyNameLong = (String)dictionary [Asset.friendlyNameLongKey];
            asset.engineID = (String)dictionary [Asset.engineIDKey];
            asset.indexInParentArray = (int)dictionary [Asset.indexInParentArrayKey];
            
            // OPTIONAL values
            if (dictionary.ContainsKey (Asset.iconNameKey))
            {
                asset.iconName = (String)dictionary [Asset.iconNameKey];
            }
            
            //
            // parameters are defined in the 'parameters' key.
            //
            if (dictionary.ContainsKey(Asset.assetParametersKey) == true && valueIsEmptyArray (dictionary[Asset.assetParametersKey]) == false)
            {
                // Parameters keep plist order, and that order decides which one
                // assetParamForAssetEngineID finds first when two share an engineID.
                foreach (var paramDict in (List < Object > )dictionary[Asset.assetParametersKey])
                {
                    // assetParamFromDictionary takes a Dictionary<String, Object>
                    var assetParam = assetParamFromDictionary ((Dictionary < String, Object >)paramDict, asset.engineID, asset.friendlyNameLong);
                    if (assetParam == null)
                    {
                        return null;
                    }
                    
                    // create the 'parameters' member array if it's null
                    if (asset.parameters == null)
                    {
                        asset.parameters = new List<AssetParam> ();
                    }

                    // add parameter to the parent asset's array of parameters
                    asset.parameters.Add (assetParam);
                }
            }
          
            return asset;
        }

        /// <summary>
        /// Copies every required field of a parameter after validation, and fills optional fields
        /// only when their keys exist, so absent ones keep AssetParam's defaults. Number fields go
        /// through Convert.ToSingle because the validator accepts either a boxed int or a boxed
        /// float, and a direct (float) unboxing of an int would throw. For example, an int 10
        /// becomes 10.0f.
        /// </summary>
        AssetParam assetParamFromDictionary (Dictionary<String, Object> dictionary, String parentAssetEngineID, String parentAssetFriendlyName)
        {
            // Failure has already been logged by the validator, so this returns null silently, and
            // that fails the owning asset.
            if (dictionaryIsValidAssetParamSource (dictionary) == false)
            {
                return null;
            }
            
            AssetParam assetParam = new AssetParam ();
           
            // REQUIRED values

            // values used by the UI layer...

            // INTERNAL NOTE!!! 
            //   REMEMBER THIS IS IMPORTED FROM .PLIST, AND INTS MUST BE CONVERTED TO ENUMS!!! SEE FullScreenEqualizerParamControl.setupImportantThings ()
            assetParam.controlTypeIdentifier = (int)dictionary [AssetParam.controlTypeIdentifierKey];
            
            // important:
            assetParam.controlValueMin = Convert.ToSingle (dictionary [AssetParam.controlValueMinKey]);
            // Convert.ToSingle here and on the other number fields turns a plist int or float into
            // one float type.
            assetParam.controlValueMax = Convert.ToSingle (dictionary [AssetParam.controlValueMaxKey]);
            
            // INTERNAL NOTE!!! 
            //   REMEMBER THIS IS IMPORTED FROM .PLIST, AND INTS MUST BE CONVERTED TO ENUMS!!! SEE FullScreenEqualizerParamControl.setupImportantThings ()
            assetParam.displayCurveIdentifier = (int)dictionary [AssetParam.displayCurveIdentifierKey];
            
            assetParam.displayName = (String)dictionary [AssetParam.displayNameKey];
            assetParam.displayValueMin = Convert.ToSingle (dictionary [AssetParam.displayValueMinKey]);
            assetParam.displayValueMax = Convert.ToSingle (dictionary [AssetParam.displayValueMaxKey]);
            // Unboxing casts like this one are safe only because valueIsInt required exactly a
            // boxed int for this key.
            assetParam.imageListIdentifier = (int)dictionary [AssetParam.imageListIdentifierKey];
            
            // values used mostly by the engine ...
            
            assetParam.isIntParam = (bool)dictionary [AssetParam.isIntParamKey];
            assetParam.minEngineValue = Convert.ToSingle (dictionary [AssetParam.minEngineValueKey]);
            assetParam.maxEngineValue = Convert.ToSingle (dictionary [AssetParam.maxEngineValueKey]);
            
            assetParam.paramCurveIdentifier = (int)dictionary [AssetParam.paramCurveIdentifierKey];
            assetParam.engineID = (String)dictionary [AssetParam.engineIDKey]; // name of the engine function to call

            // Taken from the argument rather than the dictionary, so it always names the asset
            // that owns this parameter.
            assetParam.parentAssetEngineID = parentAssetEngineID;
            
            assetParam.slotID = (int)dictionary [AssetParam.slotIDKey]; // FullScreenEqualizerParamView maintains a map between slotID and its UI elements (child views)
            
            assetParam.stepCount = (int)dictionary [AssetParam.stepCountKey];

            // INTERNAL NOTE!!! 
            //   REMEMBER THIS IS IMPORTED FROM .PLIST, AND INTS MUST BE CONVERTED TO ENUMS!!! SEE FullScreenEqualizerParamControl.setupImportantThings ()
            assetParam.valueDisplayFormatIdentifier = (int)dictionary [AssetParam.valueDisplayFormatIdentifierKey];
            
            assetParam.valueImageListIdentifier = (int)dictionary [AssetParam.valueImageListIdentifierKey];

            // end of REQUIRED values
            
            // -------------------------------------------------------------------------------------------
            
            // Start of OPTIONAL values
            
            assetParam.parentAssetFriendlyName = parentAssetFriendlyName;
            
            // important
            assetParam.showOffForMinControlValue = (bool)dictionary [AssetParam.showOffForMinControlValueKey];
            // showOffForMinControlValue above, this line and the next are all required by
            // dictionaryIsValidAssetParamSource despite the optional heading, so these direct
            // lookups cannot throw for a missing key.
            assetParam.showOffForMaxControlValue = (bool)dictionary [AssetParam.showOffForMaxControlValueKey];
            assetParam.constrainEngineValuesByStepValue = (bool)dictionary [AssetParam.constrainEngineValuesByStepValueKey];
            
            // OPTIONAL keys
            
            if (dictionary.ContainsKey (AssetParam.canBeExternallyBoundKey))
            {
                // This field and the optional fields below are assigned only when their key is
                // present. Otherwise they keep their AssetParam defaults.
                assetParam.canBeExternallyBound = (bool)dictionary [AssetParam.canBeExternallyBoundKey];
            }
            
            if (dictionary.ContainsKey (AssetParam.childCountKey))
            {
                assetParam.childCount = (int)dictionary [AssetParam.childCountKey];
            }

            // FullScreenEqualizerParam resets these, because AssetParam shouldn't care about its parent assetCategory, but we do parse the plist with them defined here ...
            if (dictionary.ContainsKey (AssetParam.indexInParentArrayKey))
            {
                assetParam.indexInParentArray = (int)dictionary [AssetParam.indexInParentArrayKey];
            }
            if (dictionary.ContainsKey (AssetParam.parentParamSymbolicIDKey))
            {
                // The plist key is the parentParamSymbolicID key, but its value is stored in
                // parentParamEngineID.
                assetParam.parentParamEngineID = (String)dictionary [AssetParam.parentParamSymbolicIDKey];
            }

            if (dictionary.ContainsKey (AssetParam.stepValueKey))
            {
                // The validator allows stepValue to be an int or a float, so it is converted here
                // rather than unboxed.
                assetParam.stepValue = Convert.ToSingle (dictionary [AssetParam.stepValueKey]);
            }
            
            if (dictionary.ContainsKey (AssetParam.groupIDOverrideValueKey))
            {
                assetParam.groupIDOverride = (string)dictionary [AssetParam.groupIDOverrideValueKey];
            }
            
            return assetParam;
        }
        
        /// <summary>
        /// Checks, in this order, that the category has a string friendly name, a string ID and an
        /// int index. It then checks that an icon, if present, is a string, and that
        /// childCategories and assets, if present, are lists. It stops at the first problem, logs
        /// it and returns false, so only one error is reported per build. List contents are not
        /// checked here; each element is validated when it is built.
        /// </summary>
        bool dictionaryIsValidAssetCategorySource (Dictionary<String, Object> dictionary)
        {
            // required keys
            if (!dictionary.ContainsKey (AssetCategory.categoryFriendlyNameKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetCategory definition (dictionary from plist) is missing key " + AssetCategory.categoryFriendlyNameKey + "!!!");
                return false;
            }
            // A key that is present but holds null or a non-string value is rejected here. That is
            // what lets the builder cast it with (String).
            if (!valueIsString (dictionary[AssetCategory.categoryFriendlyNameKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetCategory key " + AssetCategory.categoryFriendlyNameKey + " is not of value type String!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetCategory.categoryIDKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetCategory definition (dictionary from plist) is missing key " + AssetCategory.categoryIDKey + "!!!");
                return false;
            }
            if (!valueIsString (dictionary[AssetCategory.categoryIDKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetCategory key " + AssetCategory.categoryIDKey + " is not of value type String!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetCategory.indexInParentArrayKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetCategory definition (dictionary from plist) is missing key " + AssetCategory.indexInParentArrayKey + "!!!");
                return false;
            }
            // valueIsInt accepts a boxed int only, so an index stored as a long or a double is
            // rejected.
            if (!valueIsInt (dictionary[AssetCategory.indexInParentArrayKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetCategory key " + AssetCategory.indexInParentArrayKey + " is not of value type int!!!");
                return false;
            }

            // optional key:
            if (dictionary.ContainsKey (AssetCategory.categoryIconKey))
            {
                if (!valueIsString (dictionary[AssetCategory.categoryIconKey]))
                {
                    Console.WriteLine ("!!!DataModelSourceError: Value of AssetCategory key " + AssetCategory.categoryIconKey + " is not of value type string!!!");
                    return false;
                }
            }

            // optional keys
            if (dictionary.ContainsKey (AssetCategory.childCategoriesKey) == true && valueIsGenericDictionaryListOrEmptyArray (dictionary[AssetCategory.childCategoriesKey]) == false)
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetCategory key " + AssetCategory.childCategoriesKey + " is not an array of dictionaries!!!");
                return false;
            }
            
            if (dictionary.ContainsKey (AssetCategory.assetsKey) == true && valueIsGenericDictionaryListOrEmptyArray (dictionary[AssetCategory.assetsKey]) == false)
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetCategory key " + AssetCategory.assetsKey + " is not an array of dictionaries!!!");
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Same pattern for an asset. The index must be a boxed int, and engineID, the long name
        /// and the short name must be strings. The icon name and the parameters list are
        /// type-checked only when present. The first failure is logged and ends the check.
        /// </summary>
        bool dictionaryIsValidAssetSource (Dictionary<String, Object> dictionary)
        {
            // required keys
            if (!dictionary.ContainsKey (Asset.indexInParentArrayKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: Asset definition (dictionary from plist) is missing key " + Asset.indexInParentArrayKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[Asset.indexInParentArrayKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + Asset.indexInParentArrayKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (Asset.engineIDKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: Asset definition (dictionary from plist) is missing key " + Asset.engineIDKey + "!!!");
                return false;
            }
            
            if (!valueIsString (dictionary[Asset.engineIDKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + Asset.engineIDKey + " is not of value type String!!!");
                return false;
            }

            if (!dictionary.ContainsKey (Asset.friendlyNameLongKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: Asset definition (dictionary from plist) is missing key " + Asset.friendlyNameLongKey + "!!!");
                return false;
            }

            if (!valueIsString (dictionary[Asset.friendlyNameLongKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + Asset.friendlyNameLongKey + " is not of value type String!!!");
                return false;
            }

            if (!dictionary.ContainsKey (Asset.friendlyNameShortKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: Asset definition (dictionary from plist) is missing key " + Asset.friendlyNameShortKey + "!!!");
                return false;
            }
            
            if (!valueIsString (dictionary[Asset.friendlyNameShortKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + Asset.friendlyNameShortKey + " is not of value type String!!!");
                return false;
            }

            // OPTIONAL keys
            if (dictionary.ContainsKey (Asset.iconNameKey) && !valueIsString (dictionary[Asset.iconNameKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + Asset.iconNameKey + " is not of type String!!!");
                return false;
            }

            // Only the list type is checked here. Each parameter dictionary gets its own
            // validation when assetParamFromDictionary builds it.
            if (dictionary.ContainsKey (Asset.assetParametersKey) == true && valueIsGenericDictionaryListOrEmptyArray (dictionary[Asset.assetParametersKey]) == false)
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + Asset.assetParametersKey + " is not an array of dictionaries!!!");
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Requires twenty keys with exact types, checked one after another in a fixed order, then
        /// type-checks five optional keys only when they are present. Number fields accept a boxed
        /// int or float, while int and bool fields accept only that exact boxed type. Values are
        /// not range-checked or compared, so a controlValueMin above controlValueMax passes.
        /// </summary>
        bool dictionaryIsValidAssetParamSource (Dictionary<String, Object> dictionary)
        {
            // required keys
            if (!dictionary.ContainsKey (AssetParam.controlTypeIdentifierKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.controlTypeIdentifierKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.controlTypeIdentifierKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.controlTypeIdentifierKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.displayCurveIdentifierKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.displayCurveIdentifierKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.displayCurveIdentifierKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.displayCurveIdentifierKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.displayNameKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.displayNameKey + "!!!");
                return false;
            }
            if (!valueIsString (dictionary[AssetParam.displayNameKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.displayNameKey + " is not of value type String!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.controlValueMinKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.controlValueMinKey + "!!!");
                return false;
            }
            if (!valueIsNumber (dictionary[AssetParam.controlValueMinKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.controlValueMinKey + " is not of value type number!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.controlValueMaxKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.controlValueMaxKey + "!!!");
                return false;
            }
            if (!valueIsNumber (dictionary[AssetParam.controlValueMaxKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.controlValueMaxKey + " is not of value type number!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.displayValueMinKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.displayValueMinKey + "!!!");
                return false;
            }
            if (!valueIsNumber (dictionary[AssetParam.displayValueMinKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.displayValueMinKey + " is not of value type number!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.displayValueMaxKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.displayValueMaxKey + "!!!");
                return false;
            }
            if (!valueIsNumber (dictionary[AssetParam.displayValueMaxKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.displayValueMaxKey + " is not of value type number!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.imageListIdentifierKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.imageListIdentifierKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.imageListIdentifierKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.imageListIdentifierKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.isIntParamKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.isIntParamKey + "!!!");
                return false;
            }
            if (!valueIsBool (dictionary[AssetParam.isIntParamKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.isIntParamKey + " is not of value type bool!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.minEngineValueKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.minEngineValueKey + "!!!");
                return false;
            }
            if (!valueIsNumber (dictionary[AssetParam.minEngineValueKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.minEngineValueKey + " is not of value type number!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.maxEngineValueKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.maxEngineValueKey + "!!!");
                return false;
            }
            if (!valueIsNumber (dictionary[AssetParam.maxEngineValueKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.maxEngineValueKey + " is not of value type number!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.paramCurveIdentifierKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.paramCurveIdentifierKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.paramCurveIdentifierKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.paramCurveIdentifierKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.engineIDKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.engineIDKey + "!!!");
                return false;
            }
            if (!valueIsString (dictionary[AssetParam.engineIDKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.engineIDKey + " is not of value type String!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.slotIDKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.slotIDKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.slotIDKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.slotIDKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.stepCountKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.stepCountKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.stepCountKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.stepCountKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.valueDisplayFormatIdentifierKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.valueDisplayFormatIdentifierKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.valueDisplayFormatIdentifierKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.valueDisplayFormatIdentifierKey + " is not of value type int!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.valueImageListIdentifierKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.valueImageListIdentifierKey + "!!!");
                return false;
            }
            if (!valueIsInt (dictionary[AssetParam.valueImageListIdentifierKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.valueImageListIdentifierKey + " is not of value type int!!!");
                return false;
            }

            if (!dictionary.ContainsKey (AssetParam.showOffForMinControlValueKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.showOffForMinControlValueKey + "!!!");
                return false;
            }
            if (!valueIsBool (dictionary[AssetParam.showOffForMinControlValueKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.showOffForMinControlValueKey + " is not of value type bool!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.showOffForMaxControlValueKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.showOffForMaxControlValueKey + "!!!");
                return false;
            }
            if (!valueIsBool (dictionary[AssetParam.showOffForMaxControlValueKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.showOffForMaxControlValueKey + " is not of value type bool!!!");
                return false;
            }
            
            if (!dictionary.ContainsKey (AssetParam.constrainEngineValuesByStepValueKey))
            {
                Console.WriteLine ("!!!DataModelSourceError: AssetParam definition (dictionary from plist) is missing key " + AssetParam.constrainEngineValuesByStepValueKey + "!!!");
                return false;
            }
            if (!valueIsBool (dictionary[AssetParam.constrainEngineValuesByStepValueKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of AssetParam key " + AssetParam.constrainEngineValuesByStepValueKey + " is not of value type bool!!!");
                return false;
            }
            
            // From here on the keys are optional, and each is type-checked only when present, so a
            // missing key passes and a present key with the wrong type fails.
            if (dictionary.ContainsKey (AssetParam.childCountKey) && !valueIsInt (dictionary[AssetParam.childCountKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + AssetParam.childCountKey + " is not of type int!!!");
                return false;
            }
            
            if (dictionary.ContainsKey (AssetParam.indexInParentArrayKey) && !valueIsInt (dictionary[AssetParam.indexInParentArrayKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + AssetParam.indexInParentArrayKey + " is not of type int!!!");
                return false;
            }
            
            if (dictionary.ContainsKey (AssetParam.parentParamSymbolicIDKey) && !valueIsString (dictionary[AssetParam.parentParamSymbolicIDKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + AssetParam.parentParamSymbolicIDKey + " is not of type String!!!");
                return false;
            }
            
            if (dictionary.ContainsKey (AssetParam.canBeExternallyBoundKey) && !valueIsBool (dictionary[AssetParam.canBeExternallyBoundKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + AssetParam.canBeExternallyBoundKey + " is not of type bool!!!");
                return false;
            }
            
            if (dictionary.ContainsKey (AssetParam.stepValueKey) && !valueIsNumber (dictionary[AssetParam.stepValueKey]))
            {
                Console.WriteLine ("!!!DataModelSourceError: Value of Asset key " + AssetParam.stepValueKey + " is not of type number!!!");
                return false;
            }
            
            return true;
        }

        // Helpers
        bool valueIsString (Object value)
        {
            // null is not a String, so a null value fails this test just as a wrong type does.
            return (value is String);
        }
        
        bool valueIsBool (Object value)
        {
            // True only for a boxed bool. A plist integer 0 or 1 gives false.
            return (value is bool);
        }
        
        bool valueIsFloat (Object value)
        {
            // True only for a boxed float. A boxed int or double gives false.
            return (value is float);
        }
        
        bool valueIsInt (Object value)
        {
            // True only for a boxed int. A boxed long, short or double gives false, even for a
            // whole number such as 3.0.
            return (value is int);
        }
        
        bool valueIsNumber (Object value)
        {
            // Accepts a boxed int or float, which is why callers read these values with
            // Convert.ToSingle. A boxed double, for example, fails.
            return ((value is int) || (value is float));
        }
        
        bool valueIsGenericDictionaryListOrEmptyArray (Object value)
        {
            // Any List<Object> passes whatever its elements are, and so does an empty list. The
            // element casts to Dictionary<String, Object> happen later, in the builders.
            return ((value is List<Dictionary<String, Object>>) || (value is List < Object >));
        }

        bool valueIsEmptyArray (Object value)
        {
            // True only for a List<Object> with no elements; null or any other type gives false.
            // The builders skip a key whose value is an empty list and iterate any other list.
            if (value is List<Object>)
            {
                List<Object> myValue = (List<Object>)value;
                if (myValue.Count == 0)
                {
                    return true;
                }
            }
            
            return false;
        }
    }
}
