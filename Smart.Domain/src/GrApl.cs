/*
 * Holds values as plain auto-properties; its strings have no initializers, so each is null on a
 * new instance, and GrAplVersaoDt defaults to DateTime.MinValue while GrAplDtUltExec can be null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;

namespace Smart.Domain.Entities
{
    public partial class GrApl
    {            
        public string GrAplEqpNome { get; set; }
        public string GrAplCod { get; set; }
        public string GrAplNome { get; set; }
        public string GrAplVersao { get; set; }
        public DateTime GrAplVersaoDt { get; set; }
        public DateTime? GrAplDtUltExec { get; set; }
        public string GrAplUltUsrExec { get; set; }

    }
}
