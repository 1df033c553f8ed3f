/*
 * Maps the Res entity onto the res table. ConfigureRes has only a parameterless form and sets
 * everything inline, with no tipoBinario overload. Most columns are short non-Unicode codes, many
 * of them fixed-length. The numeric and date fields take store types from their CLR types unless a
 * type is set here.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class ResModelBuilderExtensions
    {
        public static void ConfigureRes(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Domain.Entities.Res>(entity =>
            {
                // ResSeq is the single-column primary key, with its constraint named pk_res. Its
                // property settings appear further down, and order inside this lambda does not
                // matter because every call configures the same entity builder.
                entity.HasKey(e => e.ResSeq).HasName("pk_res");

                entity.ToTable("res");
            
                entity.Property(e => e.ResCnvCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_cnv_cod");
                // A one-character, fixed-length, non-Unicode code column. The same pattern repeats
                // for the other flag columns below, such as res_auto_prev, res_cobre_bloq and
                // res_ind_pex.
                entity.Property(e => e.ResCobre)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_cobre");
                entity.Property(e => e.ResAutoPrev)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_auto_prev");
                entity.Property(e => e.ResQtdeLimDia).HasColumnName("res_qtde_lim_dia");
                entity.Property(e => e.ResQtdeLimInt).HasColumnName("res_qtde_lim_int");
                entity.Property(e => e.ResSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_smk_cod");
                entity.Property(e => e.ResPlnCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_pln_cod");
                // Only the column name is set, so EF chooses the store type from the property's
                // CLR type and nullability.
                entity.Property(e => e.ResPsvCod).HasColumnName("res_psv_cod");
                entity.Property(e => e.ResIntervalo).HasColumnName("res_intervalo");
                entity.Property(e => e.ResObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("res_obs");
                entity.Property(e => e.ResCtfTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_ctf_tipo");
                entity.Property(e => e.ResCtfCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_ctf_cod");
                // decimal(14, 4) allows 14 digits in total with 4 after the point, so the largest
                // magnitude is 9999999999.9999. A value such as 1.23456 cannot keep its fifth
                // decimal place.
                entity.Property(e => e.ResValorMin)
                    .HasColumnType("decimal(14, 4)")
                    .HasColumnName("res_valor_min");
                entity.Property(e => e.ResUmoSigla)
                    .HasMaxLength(6)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_umo_sigla");
                entity.Property(e => e.ResSenhaAutoPrev)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_senha_auto_prev");
                entity.Property(e => e.ResCobreBloq)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_cobre_bloq");
                entity.Property(e => e.ResStrSolic)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_str_solic");
                entity.Property(e => e.ResIndExigeAux)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_ind_exige_aux");
                entity.Property(e => e.ResSmkTipoAlter)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_smk_tipo_alter");
                entity.Property(e => e.ResSmkCodAlter)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_smk_cod_alter");
                entity.Property(e => e.ResIdMin).HasColumnName("res_id_min");
                entity.Property(e => e.ResIdMax).HasColumnName("res_id_max");
                // Unlike the fixed three-character code columns, res_atend and res_str_categ are
                // not fixed-length. They hold variable-length values of up to 10 and 3 characters,
                // with no trailing padding.
                entity.Property(e => e.ResAtend)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("res_atend");
                entity.Property(e => e.ResStrCateg)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("res_str_categ");
                entity.Property(e => e.ResTempoAutoriz).HasColumnName("res_tempo_autoriz");
                entity.Property(e => e.ResIntervaloQt).HasColumnName("res_intervalo_qt");
                // With ValueGeneratedNever, the application must assign ResSeq before inserting,
                // because EF will not ask the database for a value.
                entity.Property(e => e.ResSeq)
                    .ValueGeneratedNever()
                    .HasColumnName("res_seq");
                entity.Property(e => e.ResIndPex)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_ind_pex");
                entity.Property(e => e.ResDceId).HasColumnName("res_dce_id");
                entity.Property(e => e.ResLtaCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("res_lta_cod");
                // The validity start and end dates are mapped by column name only; nothing here
                // requires the start to come before the end.
                entity.Property(e => e.ResDtValidIni).HasColumnName("res_dt_valid_ini");
                entity.Property(e => e.ResDtValidFim).HasColumnName("res_dt_valid_fim");
            });
        }
    }
}
