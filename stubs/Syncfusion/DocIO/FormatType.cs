// Stands in for Syncfusion.DocIO.FormatType (Syncfusion document libraries): the formats a document is opened and saved in.
namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Rtf,
        Txt
    }
}
