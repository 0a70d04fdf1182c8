/*
 * Shows one report, chosen by the entity id in the navigation parameter, and can export its loaded
 * rows as a shared PDF. Initialize builds the menu with a share entry. For users with LED
 * operation who are not view-only, it also adds a turn-on-LED entry when the report appears in the
 * LED list. ApiCall loads the data using the id, the optional filter column and the sort and
 * filter text. The insemination filter toggle changes the filter column and refreshes. Sharing
 * builds the PDF on a worker thread, saves it through the share provider and then offers it to
 * other apps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Converters;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Client;
using ObroMex.Core.Models.Reports.Enums;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Tables;

namespace ObroMex.Core.ViewModels.Reports
{
    public class ReportsViewModel : BaseReportsViewModel
    {
        /// <summary>
        /// Id of the report to load. It is sent by ApiCall and matched against the LED report list.
        /// </summary>
        private int _reportId;
        private bool _isEmbeddedReport;
        private ICommand _shareCommand;
        public ReportsViewModel(bool isEmbeddedReport = false)
        {
            Title = "";
            ReportItems = new List<ReportRowViewModel>();
            InsemFilter = new ReportInsemFilter();
            IsEmbeddedReport = isEmbeddedReport;
        }
        public int ReportId
        {
            get { return _reportId; }
            set { SetProperty(ref _reportId, value); }
        }

        public bool IsEmbeddedReport
        {
            get { return _isEmbeddedReport; }
            set { SetProperty(ref _isEmbeddedReport, value); }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Without a navigation parameter the id keeps its current value.
            if (NavigationParameter != null)
            {
                ReportId = NavigationParameter.EntityId;
            }

            // A capacity of 2 fits the share entry plus the optional LED entry.
            LedSetupMenus = new List<SetupMenu>(2);
            LedSetupMenus.Add(new SetupMenu() { Title = TextSourceValueConverter.Instance.GetTranslation("SharingFile_ShareMenuItem"), Command = ShareCommand });

            if (AppServices.LoginService.LoginData.IsLedOperationEnabled && !IsViewOnlyUser)
            {
                var ledModels = await AppServices.DataService.GetLedReportList();
                // The LED entry is added only when the list call returned data that contains this
                // report's id. A failed call just leaves the share entry.
                if (ledModels.HasData &&
                    ledModels.Data.Reports.IsNotNullOrEmpty() &&
                    ledModels.Data.Reports.Any(r => r.Id == ReportId))
                    LedSetupMenus.Add(new SetupMenu() { Title = TextSourceValueConverter.Instance.GetTranslation("Led_TurnLedOnTitle"), Command = TurnOnLedCommand });
            }

            ViewModelInitialize = true;
        }

        public override void FinishLoading()
        {
            // The tracked view name is report_ plus the report name, or just report_ when the
            // response or its meta is missing.
            AppServices.AnalyticBizModelProvider.TrackView("report_" + ReportResponse?.Meta?.ReportName, IsFinishingEntity);
        }

        protected override void InitSpecialAction()
        {
            base.InitSpecialAction();
            if (ReportResponse != null)
            {
                if (ReportResponse.Meta?.Filter != null)
                {
                    // This returns early once the filter is set up, so later calls keep the
                    // current toggle state instead of resetting it from the response.
                    if (InsemFilter.IsInitialised)
                    {
                        return;
                    }
                    InsemFilter.IsVisible = true;
                    InsemFilter.IsEnabeld = true;
                    InsemFilter.Title = TextSource[ReportResponse.Meta.Filter.FilterLocalization];
                    InsemFilter.IsSelected = ReportResponse.Meta.Filter.FilterValue;
                    // IsInitialised is set last, after the callback is attached.
                    InsemFilter.FilterAction = ForInsemFilterAction; InsemFilter.IsInitialised = true;
                }
            }
        }

        private void ForInsemFilterAction(bool selected)
        {
            try
            {
                // The toggle is disabled while handling, and the finally block enables it again
                // even if tracking throws. The refresh is fire-and-forget, so the toggle is
                // re-enabled before the reload completes.
                InsemFilter.IsEnabeld = false;
                var eventFirebase = string.Format("filter_{0}", ReportResponse.Meta.Filter.FilterColumnName);
                AppServices.AnalyticBizModelProvider.TrackEvent(eventFirebase, selected.ToString(), IsFinishingEntity);
                if (selected)
                {
                    // When checked, the server receives the filter column. When unchecked it
                    // receives null, so the report comes back without that filter.
                    FilterColumnName = ReportResponse.Meta.Filter.FilterColumnName;
                }
                else
                {
                    FilterColumnName = null;
                }

                NeedToRefesh = true;
                RefreshData().SafeFireAndForget(true);
            }
            finally
            {
                InsemFilter.IsEnabeld = true;
            }
        }

        /// <summary>
        /// Each load passes the current filter column, the sort and filter text, and the
        /// default-filter flag and limit held by the base class.
        /// </summary>
        protected override Task<WebResult<ReportResponseModel>> ApiCall() => AppServices.DataService.GetReport(ReportId, FilterColumnName, SortFilterModel.FilterText, UseDefualtFilter, LimitReport, SortFilterModel.SortText);
        protected override Task<WebResult<ReportSortSavingModel>> UpdateSortingApiCall()
        {
            // The request carries the report uid and time from the last loaded response, so
            // ReportResponse and its Meta must be loaded before sorting is saved.
            var data = new ReportSortSavingModel()
            {
                ReportUid = ReportResponse.Meta.ReportUid,
                ReportId = ReportId,
                NewSortBy = SortFilterModel.SortTextForSaveModel,
                PastReportTime = ReportResponse.Meta.ReportTime
            };


            return AppServices.DataService.SaveReportSorting(data);

        }

        public ICommand ShareCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                _shareCommand = _shareCommand ?? new MvvmCross.Commands.MvxAsyncCommand(BuildLightTablePdf);
                return _shareCommand;
            }
        }

        private async Task BuildLightTablePdf()
        {
            try
            {
                IsLoading = true;
                // The document is built on a thread-pool thread. ConfigureAwait(false) lets the
                // code after the await continue off the UI thread, including the IsLoading updates
                // and the share calls.
                var pdfStream = await Task.Run(() =>
                {
                    //Create a new PDF document.
                    PdfDocument document = new PdfDocument();

                    document.PageSettings.Orientation = PdfPageOrientation.Portrait;
                    //Add a page.
                    var page = document.Pages.Add();

                    // The header spans the page's client width and is 60 points high. As the top
                    // template, it is drawn on every page.
                    RectangleF HeaderBounds = new RectangleF(0, 0, document.Pages[0].GetClientSize().Width, 60);
                    PdfPageTemplateElement header = new PdfPageTemplateElement(HeaderBounds);

                    // With no meta the header text is blank.
                    String reportName = ReportResponse?.Meta != null ? TextSource[ReportResponse.Meta.ReportName] : "";
                    header.Graphics.DrawString(reportName,
                        new PdfStandardFont(PdfFontFamily.Helvetica, 24),
                        new PdfSolidBrush(Color.FromArgb(255, 0, 0, 0)),
                        HeaderBounds, new PdfStringFormat() { Alignment = PdfTextAlignment.Center });

                    document.Template.Top = header;

                    RectangleF footerBounds = new RectangleF(0, 0, document.Pages[0].GetClientSize().Width, 50);
                    PdfPageTemplateElement footer = new PdfPageTemplateElement(footerBounds);

                    PdfPageNumberField pageNumber = new PdfPageNumberField(new PdfStandardFont(PdfFontFamily.Helvetica, 7), new PdfSolidBrush(Syncfusion.Drawing.Color.Black));
                    PdfPageCountField count = new PdfPageCountField(pageNumber.Font, pageNumber.Brush);
                    // The composite field fills {0} with the current page number and {1} with the
                    // page count; with English texts this reads like "Page 1 of 3".
                    string pageOf = TextSource["SharingFile_Page"] + " {0} " + TextSource["SharingFile_Of"] + " {1}";
                    PdfCompositeField cf = new PdfCompositeField(pageNumber.Font, pageNumber.Brush, pageOf, pageNumber, count);
                    cf.Bounds = footer.Bounds;
                    // Drawn at the fixed point (470, 40) inside the 50-point footer rather than
                    // aligned to its bounds.
                    cf.Draw(footer.Graphics, new PointF(470, 40));

                    document.Template.Bottom = footer;


                    BuildTable(page);

                    var memoryStream = new MemoryStream();

                    document.Save(memoryStream);
                    // Closing with true releases the document once its bytes have been written
                    // into the stream.
                    document.Close(true);

                    return memoryStream;
                }).ConfigureAwait(false);

                if (pdfStream != null)
                {
                    // The file name uses the untranslated report name, unlike the header.
                    string fileName = string.Format("{0}.pdf", ReportResponse.Meta.ReportName);
                    var result = await AppServices.ShareFileProvider.Save(fileName, pdfStream);

                    IsLoading = false;
                    // The share dialog opens only when saving succeeded, and IsLoading is cleared
                    // before it.
                    if (result)
                    {
                        AppServices.ShareFileProvider.ShareFile(fileName, TextSource["SharingFile_ChooseApp"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. The finally block clears IsLoading in every
                // case.
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private void BuildTable(PdfPage page)
        {
            // With no rows, the page carries only the header and footer.
            if (ReportItems.IsNullOrEmpty())
            {
                return;
            }

            //Create PDF light table.
            PdfLightTable lightTable = new PdfLightTable()
            {
                Style = { ShowHeader = true },
                DataSourceType = PdfLightTableDataSourceType.TableDirect,
            };

            // Header cells use white 11-point Times Roman on gray, centered both ways. The same
            // centered format is reused for every column's cells below.
            lightTable.Style.HeaderStyle = new PdfCellStyle(new PdfStandardFont(PdfFontFamily.TimesRoman, 11), PdfBrushes.White, PdfPens.White)
            {

                BackgroundBrush = PdfBrushes.Gray,
            };
            lightTable.Style.HeaderStyle.StringFormat = new PdfStringFormat()
            {
                Alignment = PdfTextAlignment.Center,
                LineAlignment = PdfVerticalAlignment.Middle
            };

            // Column titles come from the first row only, so every row must have the same cells in
            // the same order for headers and cells to line up.
            var singleReportRow = ReportItems.FirstOrDefault();
            List<string> columns = new List<string>();
            if (singleReportRow != null)
            {
                columns = singleReportRow.DisplayCells.Values.Select(c => c.DisplayTitle).ToList();
                // The key column is found by its MobileMetaType in the response columns, and its
                // name is translated through TextSource.
                var reportKeyColumn = ReportResponse.Columns.FirstOrDefault(c => c.MobileMetaType == MobileColumnMetaType.ReportKey);
                // The key column title goes first to match the DisplayTitle at the start of each
                // row; without a key column an empty title keeps the headers in line with the cells.
                columns.Insert(0, reportKeyColumn != null ? TextSource[reportKeyColumn.Name] : string.Empty);
            }
            //Add column
            foreach (string columnName in columns)
            {
                lightTable.Columns.Add(new PdfColumn()
                {
                    ColumnName = columnName,
                    StringFormat = lightTable.Style.HeaderStyle.StringFormat
                });
            }

            //Add rows
            foreach (var reportRow in ReportItems)
            {
                // Each row starts with its DisplayTitle under the key column, followed by its cell
                // values in the order of DisplayCells.Values, so a row with two cells gives three
                // strings.
                var cells = new List<string>() { reportRow.DisplayTitle };
                cells.AddRange(reportRow.DisplayCells.Values.Select(cell => cell.DisplayValue));
                lightTable.Rows.Add(cells.ToArray());
            }
            //Draw PDF light table
            lightTable.Draw(page, new PointF(0, 0));
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Drops the loaded report and rows when the view is destroyed.
            ReportResponse = null;
            ReportItems = null;
        }
    }
}
