/*
 * Holds values as plain auto-properties whose strings start null. GrwGrSesId is int?, the same
 * underlying type as GrSes.GrSesId, and GrwDthr is the only non-nullable DateTime.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;

namespace Smart.Domain.Entities
{
    public partial class Grw
    {            
        public string GrwGuid { get; set; }
        public string GrwUsrLogin { get; set; }
        public DateTime GrwDthr { get; set; }
        public string GrwApp { get; set; }
        public int? GrwGrSesId { get; set; }
        public string GrwGrwGuid { get; set; }
        public string GrwStatus { get; set; }
        public string GrwGuidRenew { get; set; }
        public DateTime? GrwDthrFinalizada { get; set; }
    }
}
