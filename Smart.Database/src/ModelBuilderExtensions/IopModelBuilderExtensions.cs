/*
 * Maps the Iop entity onto the iop table with EF Core's fluent API: a two-column primary key,
 * explicit snake_case column names, string lengths and character types, numeric precisions, two
 * database defaults and a link to a parent entity through IopOrpNum. Both ConfigureIop overloads
 * forward to Configure, which registers the whole mapping in a single Entity<Iop> call, so it has
 * to run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class IopModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point that passes "image" as tipoBinario, so callers that don't name
        /// a binary column type get that value.
        /// </summary>
        public static void ConfigureIop(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Lets the caller choose tipoBinario; the unqualified Configure call binds to this class's
        /// own Configure, not to the same-named methods in other extension classes.
        /// </summary>
        public static void ConfigureIop(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Does the work for both overloads. Entity&lt;Iop&gt; returns the same builder each time,
        /// so calling this again reapplies the same settings to the one Iop entity rather than
        /// adding a second one.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Iop>(entity =>
            {
                // The anonymous type's member order sets the key's column order, IopOrpNum then
                // IopNum, in iop_pk; because IopOrpNum is also the foreign key below, each IopNum
                // only needs to be unique within one parent IopOrpNum.
                entity.HasKey(e => new { e.IopOrpNum, e.IopNum })
                    .HasName("iop_pk");

                // Column names below are set one by one instead of being derived from property
                // names, so renaming a property leaves its database column unchanged.
                entity.ToTable("iop");

                entity.Property(e => e.IopOrpNum).HasColumnName("iop_orp_num");

                entity.Property(e => e.IopNum).HasColumnName("iop_num");

                // IsUnicode(false) together with IsFixedLength and HasMaxLength(5) describes a
                // fixed-width non-Unicode column, char(5) on SQL Server; shorter values come back
                // space-padded, e.g. "AB" reads as "AB   ".
                entity.Property(e => e.IopAmoCod)
                    .HasColumnName("iop_amo_cod")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                // No type or length is given, so the store type comes from EF's convention for the
                // property's CLR type; iop_med, iop_num_pai and iop_vlr_copartic are mapped the
                // same way.
                entity.Property(e => e.IopAux).HasColumnName("iop_aux");

                entity.Property(e => e.IopCancMotCod)
                    .HasColumnName("iop_canc_mot_cod")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopCancMotTipo)
                    .HasColumnName("iop_canc_mot_tipo")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Without IsFixedLength this is variable-length non-Unicode text, varchar(20) on
                // SQL Server, so no padding is added.
                entity.Property(e => e.IopCodAmostra)
                    .HasColumnName("iop_cod_amostra")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.IopCodExterno)
                    .HasColumnName("iop_cod_externo")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // numeric(10, 4) keeps four decimal places and six integer digits, so the largest
                // value it holds is 999999.9999.
                entity.Property(e => e.IopCustoOper)
                    .HasColumnName("iop_custo_oper")
                    .HasColumnType("numeric(10, 4)");

                // Setting datetime explicitly overrides EF's SQL Server default of datetime2;
                // datetime rounds times to steps of about 3.33 ms, so a value read back can differ
                // slightly from the one written.
                entity.Property(e => e.IopDtResult)
                    .HasColumnName("iop_dt_result")
                    .HasColumnType("datetime");

                entity.Property(e => e.IopDthrAlter)
                    .HasColumnName("iop_dthr_alter")
                    .HasColumnType("datetime");

                entity.Property(e => e.IopDthrLanc)
                    .HasColumnName("iop_dthr_lanc")
                    .HasColumnType("datetime");

                // HasDefaultValue("N") puts a database default on the column; when this string
                // property is null on insert, EF leaves the column out of the INSERT and the row
                // gets "N". iop_no_recalc behaves the same way.
                entity.Property(e => e.IopIndGeradoSmm)
                    .HasColumnName("iop_ind_gerado_smm")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.IopIndPrt)
                    .HasColumnName("iop_ind_prt")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Unlike most of the other one-character flags, this column is not fixed-length,
                // so it maps to varchar(1).
                entity.Property(e => e.IopIndUrg)
                    .HasColumnName("iop_ind_urg")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IopMed).HasColumnName("iop_med");

                entity.Property(e => e.IopMotivoCancela)
                    .HasColumnName("iop_motivo_cancela")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.IopMreq1)
                    .HasColumnName("iop_mreq_1")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopMreq2)
                    .HasColumnName("iop_mreq_2")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopMreq3)
                    .HasColumnName("iop_mreq_3")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopMsgRestricao)
                    .HasColumnName("iop_msg_restricao")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IopNoRecalc)
                    .HasColumnName("iop_no_recalc")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.IopNumPai).HasColumnName("iop_num_pai");

                entity.Property(e => e.IopObs)
                    .HasColumnName("iop_obs")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.IopPacote)
                    .HasColumnName("iop_pacote")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopPaiSmkCod)
                    .HasColumnName("iop_pai_smk_cod")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopPaiSmkTipo)
                    .HasColumnName("iop_pai_smk_tipo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // numeric(20, 10) allows ten digits on each side of the decimal point, e.g.
                // 12.3456789012.
                entity.Property(e => e.IopPercDesconto)
                    .HasColumnName("iop_perc_desconto")
                    .HasColumnType("numeric(20, 10)");

                // A scale of 0 leaves no decimal places in this column; iop_vlr_sem_reduc has the
                // same numeric(18, 0) type.
                entity.Property(e => e.IopPercReducVlrBase)
                    .HasColumnName("iop_perc_reduc_vlr_base")
                    .HasColumnType("numeric(18, 0)");

                entity.Property(e => e.IopPreCcv)
                    .HasColumnName("iop_pre_ccv")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // numeric(14, 2) allows up to twelve integer digits and two decimals, the same
                // shape as iop_valor.
                entity.Property(e => e.IopPrescrQtde)
                    .HasColumnName("iop_prescr_qtde")
                    .HasColumnType("numeric(14, 2)");

                entity.Property(e => e.IopPrescrUso)
                    .HasColumnName("iop_prescr_uso")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // The quantity keeps four decimals and up to twelve integer digits.
                entity.Property(e => e.IopQtde)
                    .HasColumnName("iop_qtde")
                    .HasColumnType("numeric(16, 4)");

                entity.Property(e => e.IopSenha)
                    .HasColumnName("iop_senha")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.IopSenhaDthrLib)
                    .HasColumnName("iop_senha_dthr_lib")
                    .HasColumnType("datetime");

                entity.Property(e => e.IopSenhaDthrValid)
                    .HasColumnName("iop_senha_dthr_valid")
                    .HasColumnType("datetime");

                entity.Property(e => e.IopSenhaFinal)
                    .HasColumnName("iop_senha_final")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IopSmkCod)
                    .HasColumnName("iop_smk_cod")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopSmkTipo)
                    .HasColumnName("iop_smk_tipo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopStatus)
                    .HasColumnName("iop_status")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopTabCod)
                    .HasColumnName("iop_tab_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopTissGuiaOperadora)
                    .HasColumnName("iop_tiss_guia_operadora")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.IopUsrLogin)
                    .HasColumnName("iop_usr_login")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopUsrLoginLanc)
                    .HasColumnName("iop_usr_login_lanc")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopValor)
                    .HasColumnName("iop_valor")
                    .HasColumnType("numeric(14, 2)");

                entity.Property(e => e.IopViaAcesso)
                    .HasColumnName("iop_via_acesso")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IopVlrCopartic).HasColumnName("iop_vlr_copartic");

                entity.Property(e => e.IopVlrSemReduc)
                    .HasColumnName("iop_vlr_sem_reduc")
                    .HasColumnType("numeric(18, 0)");

                // Each Iop points to one parent through IopOrpNumNavigation, and that parent's
                // Iops collection lists its children; the foreign key reuses IopOrpNum from the
                // primary key and is matched against the parent's primary key. ClientSetNull puts
                // no cascade on the iop_orp_fk constraint in the database, so deleting a parent
                // that still has iop rows is left to that constraint.
                entity.HasOne(d => d.IopOrpNumNavigation)
                    .WithMany(p => p.Iops)
                    .HasForeignKey(d => d.IopOrpNum)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("iop_orp_fk");
            });

        }
    }
}
