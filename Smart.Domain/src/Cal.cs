/*
 * Holds one Cal record in which CalDthr1 and CalDthr2 are non-nullable and have no required order,
 * so either one may be the later.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Cal
    {
        public string CalDesc { get; set; }
        public DateTime CalDthr1 { get; set; }
        public DateTime CalDthr2 { get; set; }
        public string CalStrCod { get; set; }
        public string CalIndAgenda { get; set; }
    }
}
