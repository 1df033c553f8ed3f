/*
 * Maps OdontoDente to odonto_dente with a key of DenteCod plus OdontogramaCod and ties each row to
 * three principals: an Odonto, an OdontoSituacao and a Dente. These relationships declare no
 * navigation on OdontoDente, only the OdontoDentes collections on the principals. Related rows are
 * therefore reached through those collections or by querying the foreign-key columns. The
 * ConfigureOdontoDente overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class OdontoDenteModelBuilderExtensions
    {
        public static void ConfigureOdontoDente(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureOdontoDente(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<OdontoDente>(entity =>
            {
                entity.HasKey(e => new { e.DenteCod, e.OdontogramaCod }).HasName("pk_odonto_dente");
                // The upper-case and lower-case column names are used as written. Calling ToTable
                // after these mappings makes no difference, because the builder collects
                // configuration rather than running the calls in order.
                entity.Property(e => e.OdontoDenteCir).HasColumnName("ODONTO_DENTE_CIR");
                entity.Property(e => e.OdontoDenteCol).HasColumnName("ODONTO_DENTE_COL");
                entity.Property(e => e.DenteNumeroSuperinumerario).HasColumnName("DENTE_NUMERO_SUPERINUMERARIO");
                entity.Property(e => e.DenteTotalCoronLesac).HasColumnName("DENTE_TOTAL_CORON_LESAC");
                entity.Property(e => e.DenteTotalFrat).HasColumnName("DENTE_TOTAL_FRAT");
                entity.Property(e => e.DenteTotalCaries).HasColumnName("DENTE_TOTAL_CARIES");
                entity.Property(e => e.DenteTotalDiast).HasColumnName("DENTE_TOTAL_DIAST");
                entity.Property(e => e.DenteTotalFaltTrat).HasColumnName("DENTE_TOTAL_FALT_TRAT");
                entity.Property(e => e.DenteTotalAusenc).HasColumnName("DENTE_TOTAL_AUSENC");
                entity.Property(e => e.DenteCorHexa).HasColumnName("DENTE_COR_HEXA");
                entity.Property(e => e.DenteCorNome).HasColumnName("DENTE_COR_NOME");
                entity.Property(e => e.DenteExt).HasColumnName("DENTE_EXT");
                entity.Property(e => e.DenteRelativo).HasColumnName("DENTE_RELATIVO");

                entity.ToTable("odonto_dente");

                // With HasDefaultValue, EF leaves Ausente out of an INSERT when it holds its CLR
                // default, and the database default then fills the column.
                entity.Property(e => e.Ausente)
                    .HasDefaultValue(false)
                    .HasColumnName("ausente");
                entity.Property(e => e.DenteCod).HasColumnName("dente_cod");
                entity.Property(e => e.DthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("dthr_reg");
                // Obs becomes a non-Unicode varchar(200) column. SQL Server rejects longer values
                // with an error instead of cutting them short.
                entity.Property(e => e.Obs)
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasDefaultValue("")
                    .HasColumnName("obs");
                // OdontogramaCod is the foreign key to Odonto.OdontoCod in the relationship
                // configured below. The property and key names differ, which is why
                // HasPrincipalKey names the target explicitly.
                entity.Property(e => e.OdontogramaCod).HasColumnName("odontograma_cod");
                // SituacaoDenteCod and DenteCod are the foreign keys to OdontoSituacao.SituacaoCod
                // and Dente.DenteCod. If a HasPrincipalKey target is not its entity's primary key,
                // EF treats it as an alternate, unique key. None of the three links sets OnDelete,
                // so EF picks each delete behavior from whether that foreign key is nullable.
                entity.Property(e => e.SituacaoDenteCod).HasColumnName("situacao_dente_cod");

                // Relacionamento com Odonto
                entity.HasOne<Odonto>()
                    .WithMany(o => o.OdontoDentes)
                    .HasForeignKey(e => e.OdontogramaCod)
                    .HasPrincipalKey(o => o.OdontoCod);

                // Relacionamento com OdontoSituacao
                entity.HasOne<OdontoSituacao>()
                    .WithMany(os => os.OdontoDentes)
                    .HasForeignKey(e => e.SituacaoDenteCod)
                    .HasPrincipalKey(os => os.SituacaoCod);

                // Relacionamento com Dente
                entity.HasOne<Dente>()
                    .WithMany(d => d.OdontoDentes)
                    .HasForeignKey(e => e.DenteCod)
                    .HasPrincipalKey(d => d.DenteCod);
            });
        }
    }
}
