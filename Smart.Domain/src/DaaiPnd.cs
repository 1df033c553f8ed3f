/*
 * Records one item with an int DaaiPndId and optional values. DaaiPndApiId and DaaiPndDuracao are
 * long? and stay null when not supplied, and no unit for DaaiPndDuracao is set here.
 */
using System;
namespace Smart.Domain.Entities
{
    public class DaaiPnd
    {
        
        public int  DaaiPndId { get; set; }
        public long?  DaaiPndApiId { get; set; }
        public string  DaaiPndRet { get; set; }
        public string  DaaiPndStatus { get; set; }
        public DateTime?  DaaiPndDthr { get; set; }
        public long?  DaaiPndDuracao { get; set; }
        public string  DaaiPndPsvCpf { get; set; }
        public string  DaaiPndProced { get; set; }
    }
}
