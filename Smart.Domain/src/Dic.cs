/*
 * Holds one entry of string codes and three short fields, DicN1, DicN2 and DicN3, which default to
 * zero. Nothing in the class orders or validates them.
 */
namespace Smart.Domain.Entities
{
    public class Dic
    {
        
        public string  DicTpsmk { get; set; }
        public string  DicSmk { get; set; }
        public int  DicDsc { get; set; }
        public short  DicN1 { get; set; }
        public short  DicN2 { get; set; }
        public short  DicN3 { get; set; }
        public string  DicTipo { get; set; }
        public string  DicIncl { get; set; }
        public string  DicTree { get; set; }
        public string  DicSigla { get; set; }
    }
}
