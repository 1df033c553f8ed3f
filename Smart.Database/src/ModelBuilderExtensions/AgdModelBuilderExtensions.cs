/*
 * Maps the Agd entity onto the AGD table for Entity Framework Core. Both ConfigureAgd overloads
 * route into Configure, and the parameterless one supplies "image" as the binary type. Configure
 * sets a five-column composite key, a date index, the column names and SQL types, and five
 * foreign-key relationships. It only has an effect while the model is still being built, such as
 * from OnModelCreating. Most string columns are fixed-length and non-Unicode, so on SQL Server
 * they become char(n) and are read back padded with trailing spaces.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class AgdModelBuilderExtensions
{
    /// <summary>
    /// Fixes the binary type at "image" and delegates; use the two-argument overload to pass
    /// another type name.
    /// </summary>
    public static void ConfigureAgd(this ModelBuilder modelBuilder)
        => Configure(modelBuilder, "image");

    public static void ConfigureAgd(this ModelBuilder modelBuilder, string tipoBinario)
        => Configure(modelBuilder, tipoBinario);

    /// <summary>
    /// This method and AggModelBuilderExtensions.Configure extend ModelBuilder with the same
    /// parameters in the same namespace, so callers reach each one through its ConfigureAgd or
    /// ConfigureAgg wrapper, or by its class name.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Agd>(entity =>
        {
            // The order AgdMed, AgdLoc, AgdDt, AgdTpctf, AgdCtf is the column order of pk_agd;
            // only all five together identify a row, so rows may share a date when another part
            // differs.
            entity.HasKey(e => new { e.AgdMed, e.AgdLoc, e.AgdDt, e.AgdTpctf, e.AgdCtf })
                .HasName("pk_agd");

            entity.ToTable("AGD");

            // Non-unique index on AgdDt alone, so queries by date need not start from AgdMed,
            // which is the key's leading column.
            entity.HasIndex(e => e.AgdDt, "agd_dt_idx");

            entity.Property(e => e.AgdMed).HasColumnName("AGD_MED");
            // HasMaxLength(3) with IsUnicode(false) and IsFixedLength() gives char(3) on SQL
            // Server, so "A1" is read back as "A1 ". Keep this in mind when comparing values in
            // memory; the same pattern recurs below with other lengths.
            entity.Property(e => e.AgdLoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_LOC");
            // datetime rounds to about 3.33 ms, so a DateTime with finer ticks is rounded on save,
            // and a key lookup that uses the unrounded value can miss the row.
            entity.Property(e => e.AgdDt)
                .HasColumnType("datetime")
                .HasColumnName("AGD_DT");
            entity.Property(e => e.AgdTpctf)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_TPCTF");
            entity.Property(e => e.AgdCtf)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_CTF");
            entity.Property(e => e.AgdAux).HasColumnName("AGD_AUX");
            entity.Property(e => e.AgdCnvModo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_CNV_MODO");
            // text is SQL Server's legacy large non-Unicode type and cannot be compared with = on
            // the server, so AgdConvenio can't be filtered by equality.
            entity.Property(e => e.AgdConvenio)
                .HasColumnType("text")
                .HasColumnName("AGD_CONVENIO");
            entity.Property(e => e.AgdDtGera)
                .HasColumnType("datetime")
                .HasColumnName("AGD_DT_GERA");
            entity.Property(e => e.AgdDtReconstr)
                .HasColumnType("datetime")
                .HasColumnName("AGD_DT_RECONSTR");
            entity.Property(e => e.AgdGerando)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_GERANDO");
            entity.Property(e => e.AgdGrupoHorFim)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_GRUPO_HOR_FIM");
            entity.Property(e => e.AgdGrupoHorIni)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_GRUPO_HOR_INI");
            // numeric(4, 0) holds whole numbers up to 9999 in magnitude; saving 10000 raises an
            // arithmetic overflow on the server.
            entity.Property(e => e.AgdHorOferecidos)
                .HasColumnType("numeric(4, 0)")
                .HasColumnName("AGD_HOR_OFERECIDOS");
            entity.Property(e => e.AgdId).HasColumnName("AGD_ID");
            entity.Property(e => e.AgdIndOrdemCheg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_IND_ORDEM_CHEG");
            // numeric(2, 0) limits AgdInt1 through AgdInt3 to the range -99 to 99.
            entity.Property(e => e.AgdInt1)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("AGD_INT1");
            entity.Property(e => e.AgdInt2)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("AGD_INT2");
            entity.Property(e => e.AgdInt3)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("AGD_INT3");
            entity.Property(e => e.AgdLimiteExtra)
                .HasColumnType("numeric(5, 0)")
                .HasColumnName("AGD_LIMITE_EXTRA");
            entity.Property(e => e.AgdMad)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_MAD");
            entity.Property(e => e.AgdMadOriginal)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_MAD_ORIGINAL");
            entity.Property(e => e.AgdMadSn)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_MAD_SN");
            entity.Property(e => e.AgdMat)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_MAT");
            entity.Property(e => e.AgdMatOriginal)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_MAT_ORIGINAL");
            entity.Property(e => e.AgdMatSn)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_MAT_SN");
            entity.Property(e => e.AgdNot)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_NOT");
            entity.Property(e => e.AgdNotOriginal)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_NOT_ORIGINAL");
            entity.Property(e => e.AgdNotSn)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_NOT_SN");
            // No column type is given, so EF Core derives the SQL type from the CLR property type.
            entity.Property(e => e.AgdNum).HasColumnName("AGD_NUM");
            entity.Property(e => e.AgdQtHorBloq).HasColumnName("AGD_QT_HOR_BLOQ");
            entity.Property(e => e.AgdStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_STR_COD");
            entity.Property(e => e.AgdUsrGera)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_USR_GERA");
            entity.Property(e => e.AgdUsrReconstr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_USR_RECONSTR");
            entity.Property(e => e.AgdVesp)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_VESP");
            entity.Property(e => e.AgdVespOriginal)
                .HasMaxLength(43)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_VESP_ORIGINAL");
            entity.Property(e => e.AgdVespSn)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_VESP_SN");
            entity.Property(e => e.AgmObs2)
                .HasColumnType("text")
                .HasColumnName("AGM_OBS2");
            entity.Property(e => e.AgdDescrGrupo)
                .HasMaxLength(50)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGD_DESCR_GRUPO");

            // No OnDelete is set, so EF Core's default applies: cascade if AgdAux is non-nullable,
            // otherwise ClientSetNull. Naming AgdAgdAuxNavigations ties this reference to that
            // collection rather than to one EF Core would pair by convention.
            entity.HasOne(d => d.AgdAuxNavigation).WithMany(p => p.AgdAgdAuxNavigations)
                .HasForeignKey(d => d.AgdAux)
                .HasConstraintName("agd_psv1_fk");

            // ClientSetNull creates agd_loc_fk with no database delete action, so the server
            // refuses to delete a principal row that AGD rows still reference.
            entity.HasOne(d => d.AgdLocNavigation).WithMany(p => p.Agds)
                .HasForeignKey(d => d.AgdLoc)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agd_loc_fk");

            // Same delete rule as agd_loc_fk. AgdMed and AgdAux are separate foreign keys, each
            // with its own inverse collection.
            entity.HasOne(d => d.AgdMedNavigation).WithMany(p => p.AgdAgdMedNavigations)
                .HasForeignKey(d => d.AgdMed)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agd_psv_fk");

            // This and agd_usr_fk use the default delete behavior, chosen by whether the foreign
            // key property is nullable.
            entity.HasOne(d => d.AgdStrCodNavigation).WithMany(p => p.Agds)
                .HasForeignKey(d => d.AgdStrCod)
                .HasConstraintName("agd_str_fk");

            entity.HasOne(d => d.AgdUsrGeraNavigation).WithMany(p => p.Agds)
                .HasForeignKey(d => d.AgdUsrGera)
                .HasConstraintName("agd_usr_fk");
        });
    }
}
