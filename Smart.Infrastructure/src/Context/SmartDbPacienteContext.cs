using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;

namespace Smart.Infrastructure.Persistence.Context;

/// <summary>
/// One context serves both SQL Server and Oracle, and the model it builds depends on
/// _infoBancoService._tipoBanco. EF Core caches the built model per context type by default, so the
/// value seen when the model is first built applies to every later instance in the process.
/// </summary>
public class SmartDbPacienteContext : DbContext
{
    private readonly InfoBancoService _infoBancoService;

    /// <summary>
    /// The service is read during model building rather than per query, so _tipoBanco must already
    /// be set when the context is first constructed.
    /// </summary>
    public SmartDbPacienteContext(DbContextOptions<SmartDbPacienteContext> options, InfoBancoService infoBancoService)
        : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    public virtual DbSet<Cfg> Cfgs { get; set; }

    public virtual DbSet<Agd> Agds { get; set; }

    public virtual DbSet<Agm> Agms { get; set; }

    public virtual DbSet<Cax> Caxs { get; set; }

    public virtual DbSet<ImgRcl> ImgRcls { get; set; }

    public virtual DbSet<Osm> Osms { get; set; }

    public virtual DbSet<Pac> Pacs { get; set; }

    public virtual DbSet<Psv> Psvs { get; set; }

    public virtual DbSet<Rcl> Rcls { get; set; }

    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Smm> Smms { get; set; }

    public virtual DbSet<Usr> Usrs { get; set; }

    public virtual DbSet<Cnv> Cnvs { get; set; }

    public virtual DbSet<Fle> Fles { get; set; }

    public virtual DbSet<Mfl> Mfls { get; set; }

    public virtual DbSet<Pdc> Pdcs { get; set; }

    public virtual DbSet<Rfe> Rfes { get; set; }

    public virtual DbSet<Str> Strs { get; set; }

    public virtual DbSet<Acs> Acs { get; set; }

    public virtual DbSet<Fnc> Fncs { get; set; }

    public virtual DbSet<Grp> Grps { get; set; }

    public virtual DbSet<Uaf> Uafs { get; set; }

    public virtual DbSet<Usg> Usgs { get; set; }

    public virtual DbSet<Loc> Locs { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }

    public virtual DbSet<Pro> Pros { get; set; }

    public virtual DbSet<Emp> Emps { get; set; }

    public virtual DbSet<Cid> Cids { get; set; }

    public virtual DbSet<Acp> Acps { get; set; }

    public virtual DbSet<Hsp> Hsps { get; set; }

    public virtual DbSet<Gih> Gihs { get; set; }

    public virtual DbSet<Adp> Adps { get; set; }

    public virtual DbSet<AdpCid> AdpCids { get; set; }

    public virtual DbSet<ClsPac> ClsPacs { get; set; }

    public virtual DbSet<App> Apps { get; set; }

    public virtual DbSet<Dpd> Dpds { get; set; }

    public virtual DbSet<Pat> Pats { get; set; }

    public virtual DbSet<Tap> Taps { get; set; }

    public virtual DbSet<Pdg> Pdgs { get; set; }

    public virtual DbSet<Etd> Etds { get; set; }

    public virtual DbSet<Cde> Cdes { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The binary column type must be chosen before the Img, ImgRcl and Cax configurators run,
        // because they receive it as a parameter. SQL Server uses "image" and Oracle uses "LONG
        // RAW".
        string smkTipoCampo = "image";
        // The match is exact and case-sensitive. Any value other than "ORACLE", including a
        // lowercase one, gets the SQL Server column type and keeps the original name casing.
        // Calling Equals on the literal means a null _tipoBanco simply counts as not Oracle.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            smkTipoCampo = "LONG RAW";
        }

        // Cfg Model - Configuracoes
        CfgModelBuilderExtensions.ConfigureCfg(modelBuilder);

        // Cnv Model - Convenios de planos
        CnvModelBuilderExtensions.ConfigureCnv(modelBuilder);

        // Agd Model - Agendamentos
        AgdModelBuilderExtensions.ConfigureAgd(modelBuilder);

        // Agm Model - Agendamentos multiplos - Links
        AgmModelBuilderExtensions.ConfigureAgm(modelBuilder);

        // ImgRcl Model - Vinculacao de Imagens vs Reclassificacoes
        ImgRclModelBuilderExtensions.ConfigureImgRcl(modelBuilder, smkTipoCampo);

        // Osm Model - Ordens de Servico Musculoesqueletica
        OsmModelBuilderExtensions.ConfigureOsm(modelBuilder);

        // Pac Model - Pacientes
        PacModelBuilderExtensions.ConfigurePac(modelBuilder);

        // Psv Model - Prescricoes propostas do SMART
        PsvModelBuilderExtensions.ConfigurePsv(modelBuilder);

        // Rcl Model - Reclassificacoes de triagem e urgencia
        RclModelBuilderExtensions.ConfigureRcl(modelBuilder);

        // Smk Model - Modulo Smart
        SmkModelBuilderExtensions.ConfigureSmk(modelBuilder);

        // Smm Model - Triagem medica
        SmmModelBuilderExtensions.ConfigureSmm(modelBuilder);

        // Usr Model - Usuarios
        UsrModelBuilderExtensions.ConfigureUsr(modelBuilder);

        // Fle Model - Fluxograma comportamental
        FleModelBuilderExtensions.ConfigureFle(modelBuilder);

        // Mfl Model - Fluxograma comportamental motivos
        MflModelBuilderExtensions.ConfigureMfl(modelBuilder);

        // Pdc Model - Pocedimentos / Cirurgias para Eventos
        PdcModelBuilderExtensions.ConfigurePdc(modelBuilder);

        // Rfe Model - Queixas tecnicas
        RfeModelBuilderExtensions.ConfigureRfe(modelBuilder);

        // Str Model - Triagem de risco de enfermagem
        StrModelBuilderExtensions.ConfigureStr(modelBuilder);

        // Acs Model - Acolhimento de sinais vitais
        AcsModelBuilderExtensions.ConfigureAcs(modelBuilder);

        // Fnc Model - Fluxograma comportamental
        FncModelBuilderExtensions.ConfigureFnc(modelBuilder);

        // Grp Model - Classificacao de Prioridade
        GrpModelBuilderExtensions.ConfigureGrp(modelBuilder);

        // Uaf Model - Configuracao de Atendimentos por Usuario
        UafModelBuilderExtensions.ConfigureUaf(modelBuilder);

        // Usg Model - Configuracao de Triagem medica por Usuario
        UsgModelBuilderExtensions.ConfigureUsg(modelBuilder);

        // Loc Model - Unidades de Localizacao
        LocModelBuilderExtensions.ConfigureLoc(modelBuilder);

        // Img Model - Imagens
        ImgModelBuilderExtensions.ConfigureImg(modelBuilder, smkTipoCampo);

        // Pro Model - Profissionais
        ProModelBuilderExtensions.ConfigurePro(modelBuilder);

        // Emp Model - Empresas
        EmpModelBuilderExtensions.ConfigureEmp(modelBuilder);

        // Cid Model - CID-10
        CidModelBuilderExtensions.ConfigureCid(modelBuilder);

        // Acp Model - CID-10
        AcpModelBuilderExtensions.ConfigureAcp(modelBuilder);

        // Hsp Model - Hosp
        HspModelBuilderExtensions.ConfigureHsp(modelBuilder);

        // Gih Model - gestão internação hospitalar
        GihModelBuilderExtensions.ConfigureGih(modelBuilder);

        // Adp Model - Alta de pacientes
        AdpModelBuilderExtensions.ConfigureAdp(modelBuilder);

        // Adp Model - Alta de pacientes cid
        AdpCidModelBuilderExtensions.ConfigureAdpCid(modelBuilder);

        // Cls - clinica de saude
        ClsPacModelBuilderExtensions.ConfigureClsPac(modelBuilder);

        // Model Caixas Fisicas
        CaxModelBuilderExtensions.ConfigureCax(modelBuilder, smkTipoCampo);

        // Model Aplicativos
        AppModelBuilderExtensions.ConfigureApp(modelBuilder);

        // Model Tipo de acolhimento de paciente
        TapModelBuilderExtensions.ConfigureTap(modelBuilder);

        // Model Documento procedimento
        DpdModelBuilderExtensions.ConfigureDpd(modelBuilder);

        // Model Paciente
        PatModelBuilderExtensions.ConfigurePat(modelBuilder);

        // Vinculação Processo x Caixa Física
        PdgModelBuilderExtensions.ConfigurePdg(modelBuilder);

        // Vinculação externos
        EtdModelBuilderExtensions.ConfigureEtd(modelBuilder);

        // Vinculação externos
        CdeModelBuilderExtensions.ConfigureCde(modelBuilder);

        // Oracle trata tudo como UPPER CASE
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            // This pass runs after every Configure call, so table and column names set explicitly
            // in those extensions are upper-cased too. An entity configured below this loop would
            // keep its original casing on Oracle.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Replace table names
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Replace column names            
                foreach (var property in entity.GetProperties())
                {
                    // This must run after SetTableName above. The identifier carries the
                    // upper-cased table name, so the column is resolved against the renamed table.
                    // The schema is null, so only tables in the default schema are matched.
                    var storeObjectIdentifier = Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName(), null);
                    var columnName = property.GetColumnName(storeObjectIdentifier);
                    // Only the stored name changes. The property names used in LINQ and entity
                    // code stay as they are.
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    /// <summary>
    /// EF Core runs ConfigureConventions before OnModelCreating, so the convention is in place
    /// while the entity configurators run.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Unlike the checks in OnModelCreating, this calls Equals on the field itself, so
        // _tipoBanco must be non-null here. Only the exact value "SQLSERVER" adds the convention,
        // and any other value adds none.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
