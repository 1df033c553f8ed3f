/*
 * Maps the Agd entity to the AGD table for Entity Framework Core. It sets a five-part composite
 * key, a separate date index, column names and store types for each property, and five foreign-key
 * relationships. Both ConfigureAgd overloads route into Configure, and the parameterless one
 * passes "image" for tipoBinario. All settings sit in one Entity<Agd> callback applied to the
 * ModelBuilder it is given, so it has to run while the model is being built, before the model is
 * used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// The extension methods are named ConfigureAgd because another class in this namespace also
/// declares Configure(this ModelBuilder, string), so calling modelBuilder.Configure(...) with both
/// in scope would be ambiguous.
/// </summary>
public static class AgdModelBuilderExtensions
{
    /// <summary>
    /// Passes the literal "image" as tipoBinario, so this overload and ConfigureAgd(modelBuilder,
    /// "image") produce the same mapping.
    /// </summary>
    public static void ConfigureAgd(this ModelBuilder modelBuilder) {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Passes the caller's tipoBinario to Configure unchanged.
    /// </summary>
    public static void ConfigureAgd(this ModelBuilder modelBuilder, string tipoBinario) {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Inside this class an unqualified Configure call resolves to this method, so both overloads
    /// reach it even though a same-named method exists elsewhere.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Agd>(entity =>
        {
            // Key order is AgdMed, AgdLoc, AgdDt, AgdTpctf, AgdCtf, so a row is unique only on all
            // five together; two rows may share a doctor and date if the location or the last two
            // parts differ.
            entity.HasKey(e => new { e.AgdMed, e.AgdLoc, e.AgdDt, e.AgdTpctf, e.AgdCtf }).HasName("pk_agd");
            entity.Property(e => e.AgdAgeNumero).HasColumnName("AGD_AGE_NUMERO");

            entity.ToTable("AGD");

            // AgdDt is only the third key column, so the key's index cannot serve a filter on date
            // alone; this named index covers that case.
            entity.HasIndex(e => e.AgdDt, "agd_dt_idx");

            entity.Property(e => e.AgdMed).HasColumnName("AGD_MED");
            // IsFixedLength plus IsUnicode(false) with a max length gives a fixed-width
            // non-Unicode char column, so shorter values are padded with spaces. For example, "AB"
            // comes back as "AB " in this 3-character column.
            entity.Property(e => e.AgdLoc)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("AGD_LOC");
            // Mapped to datetime rather than the provider's default type for DateTime, so the
            // column keeps the existing table's precision.
            entity.Property(e => e.AgdDt)
                .HasColumnType("datetime")
                .HasColumnName("AGD_DT");
            entity.Property(e => e.AgdTpctf)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_TPCTF");
            entity.Property(e => e.AgdCtf)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGD_CTF");
            entity.Property(e => e.AgdAux).HasColumnName("AGD_AUX");
            entity.Property(e => e.AgdCnvModo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_CNV_MODO");
            // The text column type has no length limit here, unlike the fixed-length char fields
            // around it.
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
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_GERANDO");
            entity.Property(e => e.AgdGrupoHorFim)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGD_GRUPO_HOR_FIM");
            entity.Property(e => e.AgdGrupoHorIni)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGD_GRUPO_HOR_INI");
            // numeric(4, 0) holds whole numbers up to 9999; a larger value is rejected by the
            // database when saved.
            entity.Property(e => e.AgdHorOferecidos)
                .HasColumnType("numeric(4, 0)")
                .HasColumnName("AGD_HOR_OFERECIDOS");
            entity.Property(e => e.AgdId).HasColumnName("AGD_ID");
            entity.Property(e => e.AgdIndOrdemCheg)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_IND_ORDEM_CHEG");
            // numeric(2, 0) caps each of AgdInt1 to AgdInt3 at 99.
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
            // These 43-character fixed columns come in groups of three (current, Original and a
            // 1-character Sn flag), and the same layout repeats for Mat, Not and Vesp.
            entity.Property(e => e.AgdMad)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_MAD");
            entity.Property(e => e.AgdMadOriginal)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_MAD_ORIGINAL");
            entity.Property(e => e.AgdMadSn)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_MAD_SN");
            entity.Property(e => e.AgdMat)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_MAT");
            entity.Property(e => e.AgdMatOriginal)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_MAT_ORIGINAL");
            entity.Property(e => e.AgdMatSn)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_MAT_SN");
            entity.Property(e => e.AgdNot)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_NOT");
            entity.Property(e => e.AgdNotOriginal)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_NOT_ORIGINAL");
            entity.Property(e => e.AgdNotSn)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_NOT_SN");
            entity.Property(e => e.AgdNum).HasColumnName("AGD_NUM");
            entity.Property(e => e.AgdQtHorBloq).HasColumnName("AGD_QT_HOR_BLOQ");
            entity.Property(e => e.AgdStrCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("AGD_STR_COD");
            entity.Property(e => e.AgdUsrGera)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("AGD_USR_GERA");
            entity.Property(e => e.AgdUsrReconstr)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("AGD_USR_RECONSTR");
            entity.Property(e => e.AgdVesp)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_VESP");
            entity.Property(e => e.AgdVespOriginal)
                .IsFixedLength()
                .HasMaxLength(43)
                .IsUnicode(false)
                .HasColumnName("AGD_VESP_ORIGINAL");
            entity.Property(e => e.AgdVespSn)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGD_VESP_SN");
            entity.Property(e => e.AgmObs2)
                .HasColumnType("text")
                .HasColumnName("AGM_OBS2");
            entity.Property(e => e.AgdDescrGrupo)
                .IsFixedLength()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("AGD_DESCR_GRUPO");

            // No OnDelete is set here, so EF Core's convention applies: cascade if AgdAux is
            // non-nullable and ClientSetNull if it is nullable.
            entity.HasOne(d => d.AgdAuxNavigation).WithMany(p => p.AgdAgdAuxNavigations)
                .HasForeignKey(d => d.AgdAux)
                .HasConstraintName("agd_psv1_fk");

            // AgdLoc is both a key part and this foreign key. ClientSetNull puts no cascade on the
            // database constraint and leaves tracked dependents to EF when a location is deleted.
            entity.HasOne(d => d.AgdLocNavigation).WithMany(p => p.Agds)
                .HasForeignKey(d => d.AgdLoc)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agd_loc_fk");

            // Like AgdLoc, AgdMed is part of the primary key and uses ClientSetNull.
            entity.HasOne(d => d.AgdMedNavigation).WithMany(p => p.AgdAgdMedNavigations)
                .HasForeignKey(d => d.AgdMed)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agd_psv_fk");

            // AgdStrCod is a 3-character fixed column, so the principal key it references must
            // match that padded width for joins to line up.
            entity.HasOne(d => d.AgdStrCodNavigation).WithMany(p => p.Agds)
                .HasForeignKey(d => d.AgdStrCod)
                .HasConstraintName("agd_str_fk");

            // Links the generating user's 10-character login to the user entity; the
            // reconstructing user (AgdUsrReconstr) gets no relationship here.
            entity.HasOne(d => d.AgdUsrGeraNavigation).WithMany(p => p.Agds)
                .HasForeignKey(d => d.AgdUsrGera)
                .HasConstraintName("agd_usr_fk");
        });
    }
}
