using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

 /// <summary>
 /// Classe de extensão para tabela dic.
 /// </summary>
 public static class DicModelBuilderExtensions
 {
    /// <summary>
    /// Método de extensão para tabela Dic.
    /// Padrão de configuração para binários de imagem.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureDic(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Método de extensão para tabela Dic.
    /// Necessário informar o padrão de configuração para binários.
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureDic(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configurando o modelo da tabela.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Domain.Entities.Dic>(entity =>
        {
            // A row is identified by all six columns together, in this order, which is also the
            // column order of pk_dic. Two rows may share any five of them as long as the sixth
            // differs. None of these can change on a tracked entity, because EF does not allow key
            // values to be modified; a different value means deleting the row and inserting a new
            // one.
            entity.HasKey(e => new { e.DicTpsmk, e.DicSmk, e.DicDsc, e.DicN1, e.DicN2, e.DicN3 }).HasName("pk_dic");

            entity.ToTable("dic");

            // One fixed non-Unicode character, the first part of the key.
            entity.Property(e => e.DicTpsmk)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("dic_tpsmk");
            // Eight fixed characters; shorter codes are padded to eight, so comparisons against
            // padded values must allow for the trailing spaces.
            entity.Property(e => e.DicSmk)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("dic_smk");
            // No length is set for these key parts, so they keep the provider's default type for
            // the property.
            entity.Property(e => e.DicDsc).HasColumnName("dic_dsc");
            entity.Property(e => e.DicN1).HasColumnName("dic_n1");
            entity.Property(e => e.DicN2).HasColumnName("dic_n2");
            entity.Property(e => e.DicN3).HasColumnName("dic_n3");
            entity.Property(e => e.DicIncl)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("dic_incl");
            entity.Property(e => e.DicSigla)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("dic_sigla");
            entity.Property(e => e.DicTipo)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("dic_tipo");
            // Nine fixed non-Unicode characters; values shorter than nine may come back padded
            // with spaces.
            entity.Property(e => e.DicTree)
                .IsFixedLength()
                .HasMaxLength(9)
                .IsUnicode(false)
                .HasColumnName("dic_tree");
        });
    }
}
