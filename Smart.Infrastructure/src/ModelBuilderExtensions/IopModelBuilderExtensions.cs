/*
 * Registers the EF Core mapping of Domain.Entities.Iop on a ModelBuilder: table iop, a composite
 * key (IopOrpNum, IopNum), a column name for every mapped property, SQL types, lengths and
 * defaults for many of them, and the link from each row to its parent through IopOrpNum.
 * ConfigureIop with no argument calls Configure with "image", the other overload passes its
 * argument through, and Configure holds the whole mapping inside one Entity<Iop> callback. The Ioc
 * mapping points its foreign key at this composite key, so changing the key here means changing it
 * there too.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class IopModelBuilderExtensions
    {
        public static void ConfigureIop(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureIop(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Domain.Entities.Iop>(entity =>
            {
                // Key order matters to dependents: the Ioc foreign key (IocOrpNum, IocIopNum)
                // binds to (IopOrpNum, IopNum) by position, so swapping these two breaks that
                // relationship.
                entity.HasKey(e => new { e.IopOrpNum, e.IopNum })
                    .HasName("iop_pk");
                // These properties get only an upper-case column name. Their SQL types, lengths
                // and nullability come from EF Core conventions for their CLR types, unlike the
                // properties configured further down.
                entity.Property(e => e.IopPctFatCod).HasColumnName("IOP_PCT_FAT_COD");
                entity.Property(e => e.IopProcCod).HasColumnName("IOP_PROC_COD");
                entity.Property(e => e.IopSigla).HasColumnName("IOP_SIGLA");
                entity.Property(e => e.IopEspCod).HasColumnName("IOP_ESP_COD");
                entity.Property(e => e.IopEspNome).HasColumnName("IOP_ESP_NOME");
                entity.Property(e => e.IopLocal).HasColumnName("IOP_LOCAL");
                entity.Property(e => e.IopDthr).HasColumnName("IOP_DTHR");
                entity.Property(e => e.IopQtdeSolic).HasColumnName("IOP_QTDE_SOLIC");
                entity.Property(e => e.IopQtdeAprov).HasColumnName("IOP_QTDE_APROV");
                entity.Property(e => e.IopQtdeProgr).HasColumnName("IOP_QTDE_PROGR");
                entity.Property(e => e.IopSituacao).HasColumnName("IOP_SITUACAO");
                entity.Property(e => e.IopPctMCod).HasColumnName("IOP_PCT_MCOD");
                entity.Property(e => e.IopPctMNome).HasColumnName("IOP_PCT_MNOME");
                entity.Property(e => e.IopOrpItnCod).HasColumnName("IOP_ORP_ITN_COD");
                entity.Property(e => e.IopPacAtnCod).HasColumnName("IOP_PAC_ATN_COD");
                entity.Property(e => e.FdpPctCod).HasColumnName("FDP_PCT_COD");
                entity.Property(e => e.IopPctCod).HasColumnName("IOP_PCT_COD");
                entity.Property(e => e.IopOrpSerieIdentOsm).HasColumnName("IOP_ORP_SERIE_IDENT_OSM");
                entity.Property(e => e.IopOrpIdentOsm).HasColumnName("IOP_ORP_IDENT_OSM");

                // All fluent calls inside the callback build one model, so placing ToTable after
                // the property mappings changes nothing: the table name applies to every column.
                entity.ToTable("iop");

                // Because the key is composite, EF Core conventions don't mark these columns as
                // generated on add, so both values must be set before an insert.
                entity.Property(e => e.IopOrpNum).HasColumnName("iop_orp_num");

                entity.Property(e => e.IopNum).HasColumnName("iop_num");

                // HasMaxLength with IsFixedLength and IsUnicode(false) gives char(5), so a value
                // such as "AB" comes back as "AB" plus three trailing spaces, which matters when
                // comparing in C#.
                entity.Property(e => e.IopAmoCod)
                    .HasColumnName("iop_amo_cod")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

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

                // Without IsFixedLength this is varchar(20), so values keep their own length and
                // aren't padded.
                entity.Property(e => e.IopCodAmostra)
                    .HasColumnName("iop_cod_amostra")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.IopCodExterno)
                    .HasColumnName("iop_cod_externo")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // numeric(10, 4) keeps four decimals and six integer digits, so the largest value
                // is 999999.9999.
                entity.Property(e => e.IopCustoOper)
                    .HasColumnName("iop_custo_oper")
                    .HasColumnType("numeric(10, 4)");

                // datetime stores time only to about 1/300 of a second, so a DateTime's finer
                // ticks are rounded on save and differ when read back.
                entity.Property(e => e.IopDtResult)
                    .HasColumnName("iop_dt_result")
                    .HasColumnType("datetime");

                entity.Property(e => e.IopDthrAlter)
                    .HasColumnName("iop_dthr_alter")
                    .HasColumnType("datetime");

                entity.Property(e => e.IopDthrLanc)
                    .HasColumnName("iop_dthr_lanc")
                    .HasColumnType("datetime");

                // With HasDefaultValue, EF Core leaves this column out of an INSERT when the
                // property is null. The database then fills in "N", and EF Core reads it back into
                // the entity.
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

                // Unlike IopIndPrt above, this one-character flag isn't fixed length, so it maps
                // to varchar(1) and an empty string stays empty instead of being padded to one
                // space.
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

                // The same default rule as IopIndGeradoSmm applies: a null on insert becomes "N"
                // from the database.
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

                // numeric(20, 10) holds ten integer and ten decimal digits, so 12.5 is held as
                // 12.5000000000.
                entity.Property(e => e.IopPercDesconto)
                    .HasColumnName("iop_perc_desconto")
                    .HasColumnType("numeric(20, 10)");

                // numeric(18, 0) has no decimal digits, so it cannot hold the fraction of a value
                // like 12.75.
                entity.Property(e => e.IopPercReducVlrBase)
                    .HasColumnName("iop_perc_reduc_vlr_base")
                    .HasColumnType("numeric(18, 0)");

                entity.Property(e => e.IopPreCcv)
                    .HasColumnName("iop_pre_ccv")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // numeric(14, 2) allows up to twelve integer digits and two decimals, so 3.5 is
                // stored as 3.50.
                entity.Property(e => e.IopPrescrQtde)
                    .HasColumnName("iop_prescr_qtde")
                    .HasColumnType("numeric(14, 2)");

                entity.Property(e => e.IopPrescrUso)
                    .HasColumnName("iop_prescr_uso")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // numeric(16, 4) allows twelve integer digits and four decimals, so 0.12345 cannot
                // keep its fifth decimal.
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

                // This one isn't fixed length, so it maps to varchar(1), unlike the char(1) flags
                // around it.
                entity.Property(e => e.IopSenhaFinal)
                    .HasColumnName("iop_senha_final")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // This is char(8), so a shorter code such as "123" reads back followed by five
                // spaces.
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

                // This is char(10), so a login such as "abc" returns with seven trailing spaces.
                // Trim it before comparing it with an unpadded string.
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

                // Only the name is set, so the SQL type follows EF Core conventions for the
                // property's CLR type rather than an explicit numeric(p, s).
                entity.Property(e => e.IopVlrCopartic).HasColumnName("iop_vlr_copartic");

                entity.Property(e => e.IopVlrSemReduc)
                    .HasColumnName("iop_vlr_sem_reduc")
                    .HasColumnType("numeric(18, 0)");

                // Each Iop belongs to one parent through IopOrpNum alone, the first part of the
                // key, and the parent lists its rows in Iops. ClientSetNull gives the constraint
                // iop_orp_fk no cascade in the database, so deleting a parent row that still has
                // iop rows is refused there.
                entity.HasOne(d => d.IopOrpNumNavigation)
                    .WithMany(p => p.Iops)
                    .HasForeignKey(d => d.IopOrpNum)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("iop_orp_fk");
            });
        }
    }
}
