/*
 * Turns error payloads from server responses into user-facing error dialogs and messages. Each
 * Show method parses its own payload shape, takes the first error type it finds and turns it into
 * text through GetErrorTypeTranslation, which tries a fixed list of localization key prefixes. The
 * notification call sits in a finally block, so the user gets a dialog even when parsing throws;
 * the exception is logged and the body is whatever text was set before the failure, usually empty.
 * SetError instead returns the text and falls back to a generic server-error string.
 */
using System;
using System.Linq;
using ObroMex.Core.Converters;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.Models.Errors;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Responses;
using MvvmCross;

namespace ObroMex.Core.Helpers
{
    public static class ErrorHelper
    {
        public static void ShowInternalServerError()
        {
            // Both strings come from translation keys, so the dialog needs no response data.
            Mvx.IoCProvider.Resolve<INotifyUserProvider>().ShowError(TextSourceValueConverter.Instance.GetTranslation("General_Failed"), TextSourceValueConverter.Instance.GetTranslation("General_InternalServerError"));
        }

        public static void ShowGroupError(string errorMessage, string header)
        {
            // The provider is resolved before the try block so the finally block can use it even
            // if parsing fails.
            var notifyUserProvider = Mvx.IoCProvider.Resolve<INotifyUserProvider>();
            var errorMsg = "";
            try
            {
                if (string.IsNullOrEmpty(header))
                {
                    header = TextSourceValueConverter.Instance.GetTranslation("General_EditDetailsErrorTitle");
                }

                ErrorTypes? errorType = null;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // The payload is read from its "result" field; only the first failure's key is
                    // used, and an empty list leaves the type null, which gives the generic Null
                    // text.
                    var failures = JsonHelper.DeSerializerResponse<ErrorModelResult>(errorMessage, "result").Failures;
                    errorType = failures.FirstOrDefault()?.Key;
                }

                // This runs even when errorMessage is empty, so the user still sees the Null-type
                // text rather than a blank body.
                errorMsg = GetErrorTypeTranslation(errorType);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            finally
            {
                notifyUserProvider.ShowError(header, errorMsg);
            }
        }

        public static void ShowCowDetailsError(string errorMessage, string header)
        {
            var notifyUserProvider = Mvx.IoCProvider.Resolve<INotifyUserProvider>();
            var errorMsg = "";
            try
            {
                if (string.IsNullOrEmpty(header))
                {
                    header = TextSourceValueConverter.Instance.GetTranslation(header);
                }

                ErrorTypes? errorType = null;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // This payload has no wrapper field and carries its error type in Description.
                    errorType = JsonHelper.DeSerializerResponse<CowDetailsErrorResult>(errorMessage, null)?.Description;
                }

                errorMsg = GetErrorTypeTranslation(errorType);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            finally
            {
                notifyUserProvider.ShowError(header, errorMsg);
            }
        }

        public static void ShowReportFavoriteError(string errorMessage, string header)
        {
            var notifyUserProvider = Mvx.IoCProvider.Resolve<INotifyUserProvider>();
            var errorMsg = string.Empty;
            try
            {
                ErrorTypes? errorType = null;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // The error type is read from the Error property, with no wrapper field.
                    errorType = JsonHelper.DeSerializerResponse<ReportFavoriteErrorResult>(errorMessage, null)?.Error;
                }

                errorMsg = GetErrorTypeTranslation(errorType);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            finally
            {
                notifyUserProvider.ShowError(header, errorMsg);
            }
        }

        public static void ShowCowError(string errorMessage, string header)
        {
            var notifyUserProvider = Mvx.IoCProvider.Resolve<INotifyUserProvider>();
            // Turning null into empty lets the single IsNullOrEmpty check below fall back to the
            // failure's FieldName for a missing header.
            header = (header ?? "");
            string errorMsg = "";
            try
            {
                ErrorTypes? errorType = null;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    var deserializedRes = JsonHelper.DeSerializerResponse<ErrorModelResult>(errorMessage, "result");
                    // If Failures itself is null this throws; the catch logs it and the dialog
                    // shows the header with an empty body.
                    ErrorModel failure = deserializedRes.Failures.FirstOrDefault();
                    if (string.IsNullOrEmpty(header))
                    {
                        header = failure?.FieldName;
                    }
                    errorType = failure?.Key;
                }

                errorMsg = GetErrorTypeTranslation(errorType);
            }

            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            finally
            {
                notifyUserProvider.ShowError(header, errorMsg);
            }
        }

        public static void ShowErrorModel<ErrorModel>(WebResult<ErrorModel> res, string headerTranslationKey = null, string titleFont = null, string bodyFont = null, string leftTitleImage = null) where ErrorModel : ErrorModelBase
        {
            string errorMsg = "";
            string header = "";
            try
            {
                if (string.IsNullOrEmpty(headerTranslationKey))
                {
                    headerTranslationKey = "General_Failed";
                }
                // The caller passes a translation key rather than finished text, with
                // "General_Failed" as the default.
                header = TextSourceValueConverter.Instance.GetTranslation(headerTranslationKey);
                ErrorTypes? errorType = null;

                // A null result, or one without data, leaves errorType null, so the Null-type text
                // is shown.
                if (res != null && res.HasData)
                {
                    if (res.Data.GetError().HasValue)
                    {
                        errorType = res.Data.GetError();
                    }
                }

                errorMsg = GetErrorTypeTranslation(errorType);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            finally
            {
                // The optional fonts and title image go straight to the provider. If the header
                // translation throws, header is still empty here.
                Mvx.IoCProvider.Resolve<INotifyUserProvider>().ShowError(header, errorMsg, titleFont, bodyFont, leftTitleImage);
            }
        }

        /// <summary>
        /// Returns the localized text for an error type, never null: a missing or Null type uses
        /// "Enum_ErrorTypes_Null".
        /// </summary>
        public static string GetErrorTypeTranslation(ErrorTypes? errorType)
        {
            string translation;
            var localizationService = AppServices.GetIocDependcy<ILocalizationService>();
            if (errorType == null || errorType == ErrorTypes.Null)
            {
                localizationService.TryGetText("Enum_ErrorTypes_Null", out translation);
            }
            else
            {
                // The prefixes are tried in order and the first key found wins. For a value X:
                // "Enum_ErrorTypes_X", then "Enum_CowErrorTypes_X", and so on through
                // "Enum_TurnOnLedErrorTypes_X". Short-circuiting stops later lookups from
                // overwriting a text already found.
                if (!(localizationService.TryGetText($"Enum_ErrorTypes_{errorType.Value}", out translation)
                  || localizationService.TryGetText($"Enum_CowErrorTypes_{errorType.Value}", out translation)
                  || localizationService.TryGetText($"Enum_GroupErrorTypes_{errorType.Value}", out translation)
                  || localizationService.TryGetText($"Enum_FavoriteReportsError_{errorType.Value}", out translation)
                  || localizationService.TryGetText($"Enum_TurnOnLedErrorTypes_{errorType.Value}", out translation)
                    ))
                {
                    // If no prefix matches, the Null-type text is shown instead, and the missing
                    // key is logged so it can be added.
                    localizationService.TryGetText("Enum_ErrorTypes_Null", out translation);
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak("Missing Error Type Prefix !");
                }
            }
            // Covers the case where even the Null-type key returns no text.
            return translation ?? string.Empty;
        }

        /// <summary>
        /// Unlike the Show methods, this returns text and shows nothing; any parse failure or
        /// unknown key ends in the generic server-error translation.
        /// </summary>
        public static string SetError(string errorMessage)
        {
            try
            {
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // Some payloads wrap the error in a "result" field and some don't; a plain
                    // text search picks which shape to parse.
                    string valueFieldName = errorMessage.Contains("\"result\":") ? "result" : null;
                    ErrorModelResult errorResponse = JsonHelper.DeSerializerResponse<ErrorModelResult>(errorMessage, valueFieldName);

                    if (errorResponse?.Failures != null && errorResponse.Failures.Any())
                    {
                        var failure = errorResponse.Failures[0];
                        if (failure != null)
                        {
                            // The enum value's name is the first lookup key, so a raw name such as
                            // X is tried before "Enum_ErrorTypes_X".
                            string errorKey = failure.Key.ToString();
                            string translation;

                            if (AppServices.GetIocDependcy<ILocalizationService>().TryGetText(errorKey, out translation))
                            {
                                return translation;
                            }
                            else if (AppServices.GetIocDependcy<ILocalizationService>().TryGetText($"Enum_{nameof(ErrorTypes)}_{errorKey}", out translation))
                            {
                                return translation;
                            }
                            else
                            {
                                // Only this branch logs a warning; empty input or an empty failure
                                // list falls through to the default text without one.
                                Mvx.IoCProvider.Resolve<ILogService>().Warn("TRANSLATION", $"Unknown translation key: {errorResponse.Failures[0]}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            // Reached on every path that did not return a translation, including after a caught
            // exception.
            return TextSourceValueConverter.Instance.GetTranslation("General_InternalServerError");

        }
    }
}
