/*
 * Lists eleven SDK names as a public enum with explicit integer values 0 through 10.
 */
namespace Syncfusion.Telemetry
{
    /// <summary>
    /// Represents the SDK name
    /// </summary>
    public enum SdkName
    {
        /// <summary>
        /// Each value is set explicitly, so reordering members leaves every member's number
        /// unchanged.
        /// </summary>
        GridSDK = 0,
        ChartSDK = 1,
        DiagramSDK = 2,
        RichTextEditorSDK = 3,
        FileManagerSDK = 4,
        GanttSDK = 5,
        SchedulerSDK = 6,
        SpreadsheetEditorSDK = 7,
        DOCXEditorSDK = 8,
        PDFViewerSDK = 9,
        DocumentSDK = 10
    }
}
