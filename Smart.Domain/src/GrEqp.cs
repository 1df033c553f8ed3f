/*
 * Holds values as plain auto-properties with no initializers, so on a new instance every string is
 * null and every non-nullable decimal is 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Domain.Entities
    {
    public partial class GrEqp
        {
        public string GrEqpNome { get; set; }
        public string GrEqpPbTipo { get; set; }
        public string GrEqpCpu { get; set; }
        /// <summary>
        /// Decimal rather than int, so fractional values are kept; converting to int needs a cast
        /// that truncates, e.g. 4.6 becomes 4.
        /// </summary>
        public decimal GrEqpCores { get; set; }
        public decimal GrEqpTelaLargura { get; set; }
        public decimal GrEqpTelaAltura { get; set; }
        public string GrEqpOs { get; set; }
        public string GrEqpUltUserRede { get; set; }
        public string GrEqpUltUserSmart { get; set; }
        public DateTime? GrEqpDtUltLogonSmart { get; set; }
        public string GrEqpImpressoras { get; set; }
        public string GrEqpIp { get; set; }
        /// <summary>
        /// Nullable, unlike the three decimals above, so null stays distinct from 0.
        /// </summary>
        public decimal? GrEqpFreeMemory { get; set; }
        public string GrEqpHdSpace { get; set; }
        public string GrEqpObs { get; set; }
        public string GrEqpUnidade { get; set; }
        public string GrEqpPbvmVersion { get; set; }
        public string GrEqpDatabase { get; set; }
        }

    }
