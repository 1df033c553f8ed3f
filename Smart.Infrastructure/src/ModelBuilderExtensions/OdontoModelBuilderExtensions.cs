/*
 * Maps the Odonto entity to the odonto table with its key, column names, SQL Server datetime
 * types, a char(1) status and several flags that default to false in the database. The collection
 * of OdontoDente rows is wired from the dependent side, in OdontoDenteModelBuilderExtensions, not
 * here. The ConfigureOdonto overloads forward to Configure, and the parameterless one passes
 * "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class OdontoModelBuilderExtensions
    {
        public static void ConfigureOdonto(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureOdonto(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Odonto>(entity =>
            {
                entity.HasKey(e => e.OdontoCod).HasName("pk_odonto");
                // These mappings set only names. DtaAvaliacao gets no column type, so its store
                // type is the provider default for its CLR type, unlike the datetime columns
                // below.
                entity.Property(e => e.OdontoDthrLan).HasColumnName("ODONTO_DTHR_LAN");
                entity.Property(e => e.OdontoPrincipal).HasColumnName("ODONTO_PRINCIPAL");
                entity.Property(e => e.DtaAvaliacao).HasColumnName("DTA_AVALIACAO");
                entity.Property(e => e.ConvOdCod).HasColumnName("CONV_OD_COD");
                entity.Property(e => e.ConvOdSubCod).HasColumnName("CONV_OD_SUB_COD");

                entity.ToTable("odonto");

                // OdontoCod must be assigned by the application because of ValueGeneratedNever. It
                // is also the principal key that OdontoDente.OdontogramaCod references.
                entity.Property(e => e.OdontoCod)
                    .ValueGeneratedNever()
                    .HasColumnName("odonto_cod");
                // Each flag with HasDefaultValue(false) is left out of an INSERT when it is false,
                // and the database default supplies false instead, so the stored value is the
                // same. A true value is written explicitly.
                entity.Property(e => e.Deciduo)
                    .HasDefaultValue(false)
                    .HasColumnName("deciduo");
                // The datetime columns hold values from 1753 onward at about 3.33 ms precision, so
                // times read back can differ slightly from those saved.
                entity.Property(e => e.OdontoDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("odonto_dthr");
                entity.Property(e => e.DthrEncerramento)
                    .HasColumnType("datetime")
                    .HasColumnName("dthr_encerramento");
                entity.Property(e => e.OdontoHspNum).HasColumnName("odonto_hsp_num");
                entity.Property(e => e.OdontoPac).HasColumnName("odonto_pac");
                entity.Property(e => e.OdontoPossuiAparelho)
                    .HasDefaultValue(false)
                    .HasColumnName("odonto_possui_aparelho");
                entity.Property(e => e.OdontoPossuiContencao)
                    .HasDefaultValue(false)
                    .HasColumnName("odonto_possui_contencao");
                entity.Property(e => e.OdontoPsvCod).HasColumnName("odonto_psv_cod");
                // IsFixedLength, non-Unicode and a length of 1 map OdontoStatus to char(1).
                entity.Property(e => e.OdontoStatus)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasMaxLength(1)
                    .HasColumnName("odonto_status");
                entity.Property(e => e.ProteseTotalInferior)
                    .HasDefaultValue(false)
                    .HasColumnName("protese_total_inferior");
                entity.Property(e => e.ProteseTotalSuperior)
                    .HasDefaultValue(false)
                    .HasColumnName("protese_total_superior");
            });
        }
    }
}
