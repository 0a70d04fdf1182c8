/*
 * Turns JSON detail records into editable property wrappers for a details screen.
 * ConvertPropertyWrapper reads each record's "type" field, deserializes the matching detail model
 * and passes it to a builder for that type. Each builder creates its wrapper through InitProperty,
 * which derives the title, hint and key from the DetailName, and wires a setter lambda that writes
 * edits straight back into the detail model. Choice lists for the search and select controls come
 * from a property of the shared AnimalInfoMetaDataModel, chosen by name. Once built, the wrapper
 * receives the model, the save callback and the model's editable flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Details;
using ObroMex.Core.Models.Details.AnimalDetailModels;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.ViewModels.Properties;
using MvvmCross;
using Newtonsoft.Json.Linq;

namespace ObroMex.Core.Helpers
{
    public static class DetailsHelper
    {
        #region Init Property

        /// <summary>
        /// Closes a generic wrapper over a runtime type, e.g. PropertySearchWrapper&lt;&gt; with
        /// TagModel gives PropertySearchWrapper&lt;TagModel&gt;. Activator.CreateInstance needs a
        /// public parameterless constructor, and the cast throws if the result does not derive from
        /// PropertyWrapperBase.
        /// </summary>
        public static PropertyWrapperBase InitProperty(Type genericClass, Type type, DetailName detailName, NumericType isNumeric = NumericType.None)
        {
            var genericProperty = genericClass.MakeGenericType(type);

            var property = (PropertyWrapperBase)Activator.CreateInstance(genericProperty);

            BuildProperty(property, detailName, isNumeric);
            return property;
        }

        /// <summary>
        /// Compile-time variant of the overload above; it applies the same DetailName-based naming.
        /// </summary>
        public static T InitProperty<T>(DetailName detailName, NumericType isNumeric = NumericType.None) where T : PropertyWrapperBase, new()
        {
            var property = new T();

            BuildProperty(property, detailName, isNumeric);

            return property;

        }

        /// <summary>
        /// Uses a title key and key supplied by the caller instead of a DetailName, so no
        /// DetailsView_ prefix is added and the hint stays null unless one is given.
        /// </summary>
        public static T InitProperty<T>(string title, string key, string hint = null) where T : PropertyWrapperBase, new()
        {
            var property = new T();
            property.Hint = hint;
            property.Key = key;
            property.SetTitleKey(title);

            return property;

        }

        /// <summary>
        /// Resource keys come from the enum name: DetailName.AnimalName gives title key
        /// DetailsView_AnimalName, hint DetailsView_AnimalNameHint and Key AnimalName.
        /// </summary>
        private static void BuildProperty(PropertyWrapperBase property, DetailName detailName, NumericType isNumeric)
        {
            property.SetTitleKey($"DetailsView_{detailName}");
            property.Hint = $"DetailsView_{detailName}Hint";
            property.Key = detailName.ToString();
            // A numeric wrapper always has IsNumeric assigned, even to None. Any other wrapper has
            // it assigned only when a numeric type was requested, and otherwise keeps its own
            // default.
            if (property is PropertyNumericWrapper || isNumeric != NumericType.None)
            {
                property.IsNumeric = isNumeric;
            }
        }
        #endregion

        #region Convert To Wrapper

        /// <summary>
        /// Returns null for an unhandled type value, and also when the builder gets a null model
        /// from deserialization.
        /// </summary>
        public static PropertyWrapperBase ConvertPropertyWrapper(JObject jsonObject, Action<PropertyWrapperBase> saveDetails, AnimalInfoMetaDataModel infoMetadata)
        {
            PropertyWrapperBase propertyWrapperBase = null;

            DetailValueType valueType;
            // The parse result is not checked; an unrecognised type string leaves valueType at
            // default(DetailValueType), and the switch then handles that value like any other.
            Enum.TryParse(jsonObject["type"].ToString(), true, out valueType);

            AnimalDetailModel animalDetailModel;

            switch (valueType)
            {
                case DetailValueType.String:

                    var strValue = JsonHelper.TryGetObject<DetailString>(jsonObject);
                    // For localizable strings the stored code is replaced by the translation found
                    // under Enum_{Name}_{Value}. This overwrites the model's own Value, so the
                    // wrapper and the detail both hold the translated text.
                    if (strValue != null && strValue.IsLocalization)
                    {
                        strValue.Value = TextSourceValueConverter.Instance.GetTranslation($"Enum_{strValue.Name}_{strValue.Value}");
                    }
                    animalDetailModel = strValue;
                    propertyWrapperBase = InitStringProperty(infoMetadata, strValue);
                    break;
                case DetailValueType.Long:

                    var longValue = JsonHelper.TryGetObject<DetailLong>(jsonObject);
                    animalDetailModel = longValue;
                    propertyWrapperBase = InitLongProperty(infoMetadata, longValue);
                    break;
                case DetailValueType.TagModel:

                    var tagvalue = JsonHelper.TryGetObject<DetailTagModel>(jsonObject);
                    animalDetailModel = tagvalue;
                    propertyWrapperBase = InitTagProperty(infoMetadata, tagvalue);
                    break;
                case DetailValueType.GroupMetaDataModel:

                    var groupvalue = JsonHelper.TryGetObject<DetailGroupModel>(jsonObject);

                    animalDetailModel = groupvalue;
                    propertyWrapperBase = InitGroupProperty(infoMetadata, groupvalue);

                    break;
                case DetailValueType.DamModel:

                    var damvalue = JsonHelper.TryGetObject<DetailDamModel>(jsonObject);
                    animalDetailModel = damvalue;
                    propertyWrapperBase = InitDamProperty(infoMetadata, damvalue);
                    break;
                case DetailValueType.SireModel:

                    var sirevalue = JsonHelper.TryGetObject<DetailSireModel>(jsonObject);
                    animalDetailModel = sirevalue;
                    propertyWrapperBase = InitSireProperty(infoMetadata, sirevalue);
                    break;
                case DetailValueType.Integer:

                    var integerModel = JsonHelper.TryGetObject<DetailInteger>(jsonObject);
                    animalDetailModel = integerModel;
                    // The integer and weight builders take no metadata because they have no choice
                    // list.
                    propertyWrapperBase = InitIntegerProperty(integerModel);
                    break;
                case DetailValueType.AnimalDetailsWeightModel:

                    var weightModel = JsonHelper.TryGetObject<DetailWeightModel>(jsonObject);
                    animalDetailModel = weightModel;
                    propertyWrapperBase = InitWeightProperty(weightModel);

                    break;
                default:

                    // An unhandled type is logged and yields no wrapper, so the caller gets null
                    // rather than a half-configured property.
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak("Missing Detail Value Type");
                    return null;
            }

            // The model, save callback and editability are attached only when both deserialization
            // and the builder succeeded.
            if (propertyWrapperBase != null && animalDetailModel != null)
            {
                propertyWrapperBase.Detail = animalDetailModel;
                propertyWrapperBase.SaveAction = saveDetails;
                propertyWrapperBase.IsEditable = animalDetailModel.IsEditable;
            }

            return propertyWrapperBase;
        }

        #endregion

        #region Convert Metadata To List

        /// <summary>
        /// Builds a search control whose choices come from the metadata property named by
        /// metadataStr. suggestionsList maps a model to its display text, selectModel finds the
        /// current choice, and setList writes a chosen model back. A missing list is replaced by an
        /// empty one. The shown text is set last, after the list is wired.
        /// </summary>
        private static PropertySearchWrapper<TModel> InitAutoCompleteControl<TModel>(AnimalInfoMetaDataModel infoMetadata, DetailName name, string valueStr, string metadataStr,
            Func<TModel, string> suggestionsList, Func<TModel, bool> selectModel, Action<TModel> setList, bool isAnimals, NumericType isNumeric) where TModel : class
        {
            var control = InitProperty(typeof(PropertySearchWrapper<>), typeof(TModel), name, isNumeric) as PropertySearchWrapper<TModel>;

            var autoCompleteSearchModel = new AutoCompleteSearchModel<TModel>(isAnimals);

            var list = JsonHelper.GetPropValue<AnimalInfoMetaDataModel, List<TModel>>(infoMetadata, metadataStr);

            if (list == null)
            {
                list = new List<TModel>();
            }

            if (suggestionsList != null)
            {
                autoCompleteSearchModel.SuggestionsList = SearchHelper.GetSearchSuggestions(list, suggestionsList);
            }

            if (list != null && selectModel != null)
            {
                autoCompleteSearchModel.SelectModel(selectModel);
            }

            if (setList != null)
            {
                control.SetList(autoCompleteSearchModel, setList);
            }

            control.SetValue(valueStr);
            return control;
        }

        /// <summary>
        /// Overload for controls that commit a typed string instead of a model.
        /// updateSuggestionsList can add entries to the choice list before suggestions are
        /// computed.
        /// </summary>
        private static PropertySearchWrapper<TModel> InitAutoCompleteControl<TModel>(AnimalInfoMetaDataModel infoMetadata, DetailName name, string valueStr, string metadataStr,
            Func<TModel, string> suggestionsList, Func<TModel, bool> selectModel, Action<string> setList,
            Action<List<TModel>> updateSuggestionsList,
            bool isAnimals,
            NumericType isNumeric) where TModel : class
        {
            var control = InitProperty(typeof(PropertySearchWrapper<>), typeof(TModel), name, isNumeric) as PropertySearchWrapper<TModel>;

            var autoCompleteSearchModel = new AutoCompleteSearchModel<TModel>(isAnimals);

            var list = JsonHelper.GetPropValue<AnimalInfoMetaDataModel, List<TModel>>(infoMetadata, metadataStr) ?? new List<TModel>();

            if (updateSuggestionsList != null)
            {
                // Runs before GetSearchSuggestions so that entries added here appear among the
                // suggestions.
                updateSuggestionsList(list);
            }

            if (suggestionsList != null)
            {
                autoCompleteSearchModel.SuggestionsList = SearchHelper.GetSearchSuggestions(list, suggestionsList);
            }

            if (list != null && selectModel != null)
            {
                autoCompleteSearchModel.SelectModel(selectModel);
            }

            if (setList != null)
            {
                control.SetList(autoCompleteSearchModel, setList);
            }

            control.SetValue(valueStr);
            return control;
        }

        #endregion

        #region Dal

        private static PropertyWrapperBase InitSireProperty(AnimalInfoMetaDataModel infoMetadata, DetailSireModel animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            // Sire suggestions display DisplayInfo, while the initial text is Name. The current
            // sire is preselected by matching Id, and a picked model replaces Value.
            return InitAutoCompleteControl<SireModel>(infoMetadata, animalDetailModel.Name, animalDetailModel.Value?.Name, animalDetailModel.Metadata, model => model.DisplayInfo, model => model.Id == animalDetailModel.Value?.Id, model => { animalDetailModel.Value = model; }, false, NumericType.None);
        }

        private static PropertyWrapperBase InitDamProperty(AnimalInfoMetaDataModel infoMetadata, DetailDamModel animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            // Dams use Name both for suggestions and for the initial text.
            return InitAutoCompleteControl<DamModel>(infoMetadata, animalDetailModel.Name, animalDetailModel.Value?.Name, animalDetailModel.Metadata, model => model.Name, model => model.Id == animalDetailModel.Value?.Id, model => { animalDetailModel.Value = model; },
                false, NumericType.None);
        }

        private static PropertyWrapperBase InitGroupProperty(AnimalInfoMetaDataModel infoMetadata, DetailGroupModel animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            // Groups use a fixed select list instead of a free-text search.
            var control = InitProperty(typeof(PropertySelectWrapper<>), typeof(GroupsMetaDataModel), animalDetailModel.Name, NumericType.None) as PropertySelectWrapper<GroupsMetaDataModel>;

            var list = JsonHelper.GetPropValue<AnimalInfoMetaDataModel, List<GroupsMetaDataModel>>(infoMetadata, animalDetailModel.Metadata);
            if (list != null)
            {
                var items = SearchHelper.GetSelectItemsSource(list, s => s.Name);
                // An existing group is preselected by Id. With no current group, the entry flagged
                // IsDefault is preselected, or nothing if none is flagged.
                var selectItemModel = animalDetailModel.Value != null
                    ? items.FirstOrDefault(g => g.Model.Id == animalDetailModel.Value.Id)
                    : items.FirstOrDefault(g => g.Model.IsDefault);
                // Without metadata no list is set, but the current group name is still shown.
                control.SetList(items, selectItemModel, m => animalDetailModel.Value = m);
            }

            control.SetValue(animalDetailModel.Value?.Name);
            return control;
        }

        private static PropertyWrapperBase InitTagProperty(AnimalInfoMetaDataModel infoMetadata, DetailTagModel animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            // Only RenrevelTag uses integer entry; every other tag accepts free text.
            var isNumeric = animalDetailModel.Name == DetailName.RenrevelTag ? NumericType.Intger : NumericType.None;

            // Typed text becomes a new TagModel that holds only TagNumber, so the previous value's
            // Id is not carried over.
            return InitAutoCompleteControl<TagModel>(infoMetadata, animalDetailModel.Name, animalDetailModel.Value?.TagNumber, animalDetailModel.Metadata, model => model.TagNumber, model => model.Id == animalDetailModel.Value?.Id, model => { animalDetailModel.Value = new TagModel { TagNumber = model }; },
                list =>
                {
                    // The current tag is appended so it stays among the suggestions even when the
                    // metadata list lacks it.
                    if (animalDetailModel.Value != null)
                    {
                        list.Add(animalDetailModel.Value);
                    }
                },
                false,
                isNumeric);
        }

        private static PropertyWrapperBase InitLongProperty(AnimalInfoMetaDataModel infoMetadata, DetailLong animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            // Long values are edited as dates, and the setter stores the picked value straight
            // back into the model.
            var date = InitProperty<PropertyDateWrapper>(animalDetailModel.Name);
            date.SetValue(animalDetailModel.Value, s => animalDetailModel.Value = s);

            var metaData = JsonHelper.GetPropValue<AnimalInfoMetaDataModel, DateResult>(infoMetadata, animalDetailModel.Metadata);

            // When metadata is missing, both bounds are passed as null.
            date.SetMaxMinDate(metaData?.MaxDate, metaData?.MinDate);

            return date;
        }

        private static PropertyWrapperBase InitStringProperty(AnimalInfoMetaDataModel infoMetadata, DetailString animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            var strValue = animalDetailModel.Value;

            // The Text edit type gets a plain text field; every other edit type becomes a
            // searchable list built from metadata.
            if (animalDetailModel.EditType == EditType.Text)
            {
                var stringText = InitProperty<PropertyTextWrapper>(animalDetailModel.Name);

                switch (animalDetailModel.Name)
                {
                    case DetailName.Sex:
                        // Sex and Branch values that parse as enum names are displayed translated
                        // via Enum_Sex_{value} or Enum_Branch_{value}. Values that do not parse
                        // are displayed as stored. Only the displayed text changes here.
                        if (Enum.TryParse(strValue, out Sex value2))
                        {
                            strValue = AppServices.GetIocDependcy<ILocalizationService>().TextSource["Enum_" + typeof(Sex).Name + "_" + strValue];
                        }

                        break;
                    case DetailName.AnimalName:
                        // Animal names are limited to 15 characters.
                        stringText.MaxLength = 15;

                        break;
                    case DetailName.Branch:
                        if (Enum.TryParse(strValue, out Branch value3))
                        {
                            strValue = AppServices.GetIocDependcy<ILocalizationService>().TextSource["Enum_" + typeof(Branch).Name + "_" + strValue];
                        }

                        break;
                }

                // Clearing the field stores null rather than an empty string.
                stringText.SetValue(strValue, newValue => animalDetailModel.Value = string.IsNullOrEmpty(newValue) ? null : newValue);
                return stringText;
            }
            // The string itself serves as display text and as selection key. This list is built
            // with isAnimals true and integer numeric entry.
            return InitAutoCompleteControl<string>(infoMetadata, animalDetailModel.Name, strValue, animalDetailModel.Metadata, model => model, model => model == animalDetailModel.Value, model => { animalDetailModel.Value = model; },
                list =>
                {
                    // The current value is added so it remains selectable when the metadata list
                    // does not contain it.
                    if (!string.IsNullOrEmpty(animalDetailModel.Value))
                    {
                        list.Add(animalDetailModel.Value);
                    }
                },
                true,
                NumericType.Intger);
        }

        /// <summary>
        /// Weight is shown in pounds or kilograms depending on EventsHelper.IsLbsWeight. A missing
        /// value in that unit is shown as 0.
        /// </summary>
        private static PropertyWrapperBase InitWeightProperty(DetailWeightModel animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            var weight = InitProperty<PropertyNumericWrapper>(animalDetailModel.Name, NumericType.Double);
            double weightValue = 0;

            if (EventsHelper.IsLbsWeight())
            {
                weightValue = animalDetailModel.Value.WeightValueLBS.GetValueOrDefault();
            }
            else
            {
                weightValue = animalDetailModel.Value.WeightValueKG.GetValueOrDefault();
            }

            weight.SetValue(weightValue, newWeight =>
            {
                // An edit in the shown unit is converted by WeightByRegion into both units, and
                // both are stored so KG and LBS stay consistent.
                var (weightKG, weightLbs) = EventsHelper.WeightByRegion(newWeight);
                animalDetailModel.Value.WeightValueKG = weightKG;
                animalDetailModel.Value.WeightValueLBS = weightLbs;
            });
            return weight;
        }

        private static PropertyWrapperBase InitIntegerProperty(DetailInteger animalDetailModel)
        {
            if (animalDetailModel == null)
            {
                return null;
            }

            var integerValueModel = InitProperty<PropertyNumericWrapper>(animalDetailModel.Name, NumericType.Intger);
            // A null value is shown as 0, and edits are cast to int? when written back.
            integerValueModel.SetValue(animalDetailModel.Value.GetValueOrDefault(), s => animalDetailModel.Value = (int?)s);

            return integerValueModel;
        }

        #endregion
    }
}
