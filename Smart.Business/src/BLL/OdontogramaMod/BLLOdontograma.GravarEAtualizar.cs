/*
 * Creates and updates a patient's odontogram header, and the per-tooth, root, arch, hemiarch,
 * sextant and face rows that hang off it. Each public or private method opens its own short-lived
 * database context, except AtualizarFace, which writes through the caller's context. New keys come
 * from `_contadorTabela` counters, one counter key per table. Audited writes bracket SaveChanges
 * with `_auditoria.IniciaQuery()` before and `RealizaAuditoria()` after. Gravar and Atualizar end
 * by returning the header read back through BuscarCabecalhoOdontograma, and BuscarLocal lists the
 * active location entries.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Infrastructure.Cache;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLOdontograma : BLL
{
    /// <summary>
    /// Sets one face's situation code on a tooth entry of an odontogram, creating the face row if
    /// the tooth has none for that face. It commits at once through the caller's context and does
    /// not call the audit hooks.
    /// </summary>
    private void AtualizarFace(SmartDbOdontoContext contexto, int odontoDenteCod, int faceCod, string? novaSituacao)
    {
        // A null situation means "leave unchanged". An empty string is not null, so it is still
        // written.
        if (novaSituacao == null) return;

        var registro = contexto.OdontoDenteFaces
            .FirstOrDefault(l => l.FaceCod == faceCod && l.OdontoDenteCod == odontoDenteCod);

        if (registro == null)
        {
            // No row exists for this tooth/face pair yet, so one is inserted with a fresh key from
            // the counter.
            registro = new OdontoDenteFace()
            {
                OdontoDenteFaceCod = _contadorTabela.ObterContador("ODF", 0),
                OdontoDenteCod = odontoDenteCod,
                FaceCod = faceCod,
                FaceSituacaoCod = novaSituacao
            };
            contexto.Add(registro);
        }
        else
        {
            registro.FaceSituacaoCod = novaSituacao;
        }

        contexto.SaveChanges();
    }

    /// <summary>
    /// Inserts a new odontogram header for a patient. The flags it leaves unset are inherited from
    /// the patient's most recent header, and the deciduous flag comes from the patient's age.
    /// </summary>
    public DTOOdontogramaBusca Gravar(DTOOdontogramaGravar odonto)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        // A patient may hold only one header with status "A". A second attempt fails with a
        // warning before any key is consumed.
        if (contexto.Odontos.FirstOrDefault(o => o.OdontoPac == odonto.OdontoPac && o.OdontoStatus == "A") != null)
        {
            throw new SmartWarningException("Já existe um registro de odontograma para esse paciente.");
        }

        // The key and timestamp are taken only after the duplicate check passes, so a rejected
        // request does not advance the counter.
        odonto.OdontoCod = _contadorTabela.ObterContador("ODO", 0);
        odonto.OdontoDthr = _fusoHorario.ObterHoraUnidade();


        // Se não veio informações de gravar o aparelho e contenção
        // Busca o último valor gravado no odontograma
        var ultimoOdonto = contexto.Odontos
            .Where(o => o.OdontoPac == odonto.OdontoPac)
            .OrderByDescending(h => h.OdontoDthr)
            .FirstOrDefault();

        // The new header is not added yet, so this query sees only earlier headers of any status.
        // A patient with no history keeps whatever flags were sent, null included.
        if (ultimoOdonto != null)
        {
            // Se o valor for null pega o valor do ultimo odontograma.
            // Se não for null será mantido o valor da tela que foi enviado para gravação na API.
            odonto.OdontoPossuiAparelho = (odonto.OdontoPossuiAparelho == null) ? ultimoOdonto.OdontoPossuiAparelho : odonto.OdontoPossuiAparelho;
            odonto.OdontoPossuiContencao = (odonto.OdontoPossuiContencao == null) ? ultimoOdonto.OdontoPossuiContencao : odonto.OdontoPossuiContencao;
        }


        // Pega a idade do paciente.
        var dataNasc = contexto.Pacs.Where(p => p.PacReg == odonto.OdontoPac).FirstOrDefault()!.PacNasc ?? new DateTime(1900, 1, 1);
        var pacIdade = Idade.CalcularIdade(dataNasc);


        // The age threshold is read from configuration and defaults to 12. A non-numeric value
        // makes int.Parse throw.
        var idadeDeciduo = int.Parse(_ini.GetIni("ODONTO", "IDADE_DECIDUO", "12"));

        // The limit is inclusive. With the default of 12, a 12-year-old gets Deciduo = true and a
        // 13-year-old gets false.
        if (pacIdade <= idadeDeciduo)
        {
            odonto.Deciduo = true;
        }
        else
        {
            odonto.Deciduo = false;
        }

        // A zero hospital number is stored as null rather than as 0.
        if ((int?)odonto.OdontoHspNum == 0)
        {
            odonto.OdontoHspNum = null;
        }

        var model = Mapper.Map<DTOOdontogramaGravar, Odonto>(odonto);

        contexto.Odontos.Add(model);

        // Auditing must start before SaveChanges and finish after it, so the insert is captured
        // between the two calls.
        _auditoria.IniciaQuery();

        contexto.SaveChanges();

        _auditoria.RealizaAuditoria();

        return BuscarCabecalhoOdontograma(model.OdontoCod);
    }

    /// <summary>
    /// Get-or-create for the root row of one tooth in an odontogram. The tooth is located by its
    /// FDI number, and its DenteSu value is used as the root key.
    /// </summary>
    private OdontoRaiz GravaRaizOdontograma(int odontoCod, int denteFdi)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        var dtHrReg = _fusoHorario.ObterHoraUnidade();

        var dente = contexto.Dentes.Where(x => x.DenteFdi == denteFdi).FirstOrDefault();

        var existe = contexto.OdontoRaizs.Where(x => x.OdontoCod == odontoCod && x.DenteRaizCod == dente.DenteSu).FirstOrDefault();

        var odonto = new OdontoRaiz();

        if (existe == null)
        {
            odonto.OdontoRaizCod = _contadorTabela.ObterContador("ODR", 0);
            odonto.OdontoCod = odontoCod;
            odonto.DenteRaizCod = dente.DenteSu;
            odonto.DthrReg = dtHrReg;
            // New root rows start with situation 2. An existing row is returned untouched, so
            // repeated calls insert nothing.
            odonto.SituacaoCod = 2;
            contexto.Add(odonto);

            _auditoria.IniciaQuery();

            contexto.SaveChanges();

            _auditoria.RealizaAuditoria();

            return odonto;
        }
        else
        {
            return existe;
        }
    }

    /// <summary>
    /// Get-or-create for an arch row of an odontogram. A code of 0 is rejected before any query
    /// runs.
    /// </summary>
    private OdontoArcada GravarArcadasOdontograma(int odontoCod, int arcadaCod)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        if (arcadaCod == 0)
        {
            throw new SmartErrorException("Parâmetro código de arcada inválido");
        }

        var arcada = contexto.DenteArcada.Where(x => x.ArcadaCod == arcadaCod).FirstOrDefault();

        // The lookup matches on the arch code as loaded from DenteArcada, so the same
        // odontogram/arch pair is never inserted twice by this method.
        var existe = contexto.OdontoArcada.Where(x => x.OdontoCod == odontoCod && x.ArcadaCod == arcada.ArcadaCod).FirstOrDefault();

        if (existe == null)
        {
            var odontoArcada = new OdontoArcada();

            odontoArcada.OdontoArcadaCod = _contadorTabela.ObterContador("ODA", 0);
            odontoArcada.OdontoCod = odontoCod;
            odontoArcada.ArcadaCod = arcada.ArcadaCod;
            // New arch rows start with situation "A" and a timestamp in the unit's local time.
            odontoArcada.ArcadaSituacao = "A";
            odontoArcada.ArcadaDthr = _fusoHorario.ObterHoraUnidade();
            contexto.Add(odontoArcada);

            _auditoria.IniciaQuery();

            contexto.SaveChanges();

            _auditoria.RealizaAuditoria();

            return odontoArcada;
        }
        else
        {
            return existe;
        }
    }

    /// <summary>
    /// Get-or-create for a hemiarch row. Both codes must be non-zero, and an existing pair is
    /// returned as is.
    /// </summary>
    private OdontoHemiarco GravarHemiarcoOdontograma(int odontoCod, int hemiarcoCod)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        if (hemiarcoCod == 0)
        {
            throw new SmartErrorException("Parâmetro código hemiarco inválido");
        }

        if (odontoCod == 0)
        {
            throw new SmartErrorException("Parâmetro código odontograma inválido");
        }

        var hemiarco = contexto.DenteHemiarcos.Where(x => x.HemiarcoCod == hemiarcoCod).FirstOrDefault();

        var existe = contexto.OdontoHemiarcos.Where(x => x.OdontoCod == odontoCod && x.HemiarcoCod == hemiarco.HemiarcoCod).FirstOrDefault();

        if (existe == null)
        {
            var odontoHemiarco = new OdontoHemiarco();

            odontoHemiarco.OdontoHemiarcoCod = _contadorTabela.ObterContador("ODH", 0);
            odontoHemiarco.OdontoCod = odontoCod;
            odontoHemiarco.HemiarcoCod = hemiarcoCod;
            odontoHemiarco.HemiarcoSituacao = "A";
            odontoHemiarco.HemiarcoDthr = _fusoHorario.ObterHoraUnidade();
            contexto.Add(odontoHemiarco);

            _auditoria.IniciaQuery();

            contexto.SaveChanges();

            _auditoria.RealizaAuditoria();

            return odontoHemiarco;
        }
        else
        {
            return existe;
        }
    }

    /// <summary>
    /// Get-or-create for a sextant row. It follows the same zero checks and existence test as the
    /// hemiarch helper, keyed by odontogram and sextant code.
    /// </summary>
    private OdontoSextante GravarSextanteOdontograma(int odontoCod, int sextanteCod)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        if (sextanteCod == 0)
        {
            throw new SmartErrorException("Parâmetro código sextante inválido");
        }

        if (odontoCod == 0)
        {
            throw new SmartErrorException("Parâmetro código odontograma inválido");
        }

        var sectarte = contexto.DenteSextantes.Where(x => x.DenteSextanteCod == sextanteCod).FirstOrDefault();

        var existe = contexto.OdontoSextantes.Where(x => x.OdontoCod == odontoCod && x.SextanteCod == sextanteCod).FirstOrDefault();

        if (existe == null)
        {
            var odontoSextante = new OdontoSextante();

            odontoSextante.OdontoSextanteCod = _contadorTabela.ObterContador("ODS", 0);
            odontoSextante.OdontoCod = odontoCod;
            odontoSextante.SextanteCod = sectarte.DenteSextanteCod;
            odontoSextante.SextanteSituacao = "A";
            odontoSextante.SextanteDthr = _fusoHorario.ObterHoraUnidade();
            contexto.Add(odontoSextante);

            _auditoria.IniciaQuery();

            contexto.SaveChanges();

            _auditoria.RealizaAuditoria();

            return odontoSextante;
        }
        else
        {
            return existe;
        }
    }

    /// <summary>
    /// Overwrites status, retainer, appliance and deciduous flags on an existing header. All three
    /// of patient, hospital number and odontogram code must match, or it throws.
    /// </summary>
    public DTOOdontogramaBusca Atualizar(DTOOdontogramaGravar odonto)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        var existente = contexto.Odontos.FirstOrDefault(o => o.OdontoPac == odonto.OdontoPac && o.OdontoHspNum == odonto.OdontoHspNum && o.OdontoCod == odonto.OdontoCod);

        if (existente == null)
        {
            throw new SmartErrorException("Odontograma não encontrado");
        }

        // The previous status is kept so the plan cancellation below fires only on a change into
        // "C", not on every save of an already cancelled header.
        var statusAnterior = existente.OdontoStatus;
        existente.OdontoStatus = odonto.OdontoStatus;
        // Unlike Gravar, these fields are copied as sent, so a null here replaces the stored
        // value.
        existente.OdontoPossuiContencao = odonto.OdontoPossuiContencao;
        existente.OdontoPossuiAparelho = odonto.OdontoPossuiAparelho;
        existente.Deciduo = odonto.Deciduo;

        // Regras de encerramento so deve ser preenchido se:
        // STATUS = FINALIZADO
        // WHEN OLD.DTHR_ENCERRAMENTO IS NULL THEN
        // NEW.DTHR_ENCERRAMENTO = NEW.DTHR_ALTERACAO;
        if (existente.OdontoStatus == "F")
        {
            // The closing time is set only the first time the status is "F". Saving again as "F"
            // keeps the original time.
            if (existente.DthrEncerramento == null)
            {
                existente.DthrEncerramento = _fusoHorario.ObterHoraUnidade();
            }
        }


        _auditoria.IniciaQuery();

        contexto.SaveChanges();

        _auditoria.RealizaAuditoria();

        // Cancellation runs after the header is committed and in a separate context. If it fails,
        // the status change has already been saved.
        if (statusAnterior != "C" && odonto.OdontoStatus == "C")
        {
            CancelarPlanosDeTratamento(existente);
        }

        return BuscarCabecalhoOdontograma(existente.OdontoCod);
    }

    /// <summary>
    /// Sets every treatment plan of the odontogram to status "C", whatever its current status. It
    /// saves without the audit hooks.
    /// </summary>
    private void CancelarPlanosDeTratamento(Odonto existente)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        var codEtapaCancelada = _ini.GetIni("WEB", "PXCODONTO", "");

        foreach (var plano in contexto.OdontoPlanos.Where(o => o.OdontoCod == existente.OdontoCod).ToList())
        {
            plano.PlanoStatus = "C";
        }

        contexto.SaveChanges();
    }

    /// <summary>
    /// Inserts a new tooth entry for an odontogram with no existence check, so each call adds a
    /// row. It returns the entity with its generated key.
    /// </summary>
    private OdontoDente GravaDentesOdontograma(int pacReg, int odontoCod, int denteFdi)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        if (denteFdi == 0)
        {
            throw new SmartWarningException("Código Dente FDI inválido");
        }

        if (odontoCod == 0)
        {
            throw new SmartWarningException("Código do odontograma inválido inválido");
        }

        if (pacReg == 0)
        {
            throw new SmartWarningException("Código do Paciente inválido");
        }

        var denteFdiParam = contexto.Dentes.Where(x => x.DenteFdi == denteFdi).FirstOrDefault();

        var dataNasc = contexto.Pacs.Where(p => p.PacReg == pacReg).FirstOrDefault()!.PacNasc ?? new DateTime(1900, 1, 1);
        var pacIdade = Idade.CalcularIdade(dataNasc);


        var idadeDeciduo = int.Parse(_ini.GetIni("ODONTO", "IDADE_DECIDUO", "12"));

        var dtHrOdonDente = _fusoHorario.ObterHoraUnidade();

        var odontoDente = new OdontoDente();

        // A tooth starts as absent and is enabled only when its type matches the patient's age.
        // With the default limit of 12, a deciduous tooth ("S") for an 8-year-old is present, a
        // permanent tooth ("N") for an 8-year-old stays absent, and any other DenteDeciduo value
        // always stays absent.
        odontoDente.Ausente = true;

        // Regra de negócio =>  Dente_Deciduo = S and P_IDADEATUAL <= 12 Enable (Habilita o dente para usar)
        //                      Dente_Deciduo = N and P_IDADEATUAL > 12 Enable (Habilita o dente para usar)

        if (denteFdiParam.DenteDeciduo == "S" && pacIdade <= idadeDeciduo)
        {
            odontoDente.Ausente = false;
        }

        if (denteFdiParam.DenteDeciduo == "N" && pacIdade > idadeDeciduo)
        {
            odontoDente.Ausente = false;
        }

        odontoDente.OdontoDenteCod = _contadorTabela.ObterContador("ODD", 0);
        odontoDente.OdontogramaCod = odontoCod;
        // The tooth is stored by its DenteSu value, which GravaFacesDente uses to find the tooth
        // again.
        odontoDente.DenteCod = denteFdiParam.DenteSu;
        odontoDente.DthrReg = dtHrOdonDente;
        contexto.Add(odontoDente);

        _auditoria.IniciaQuery();
        contexto.SaveChanges();
        _auditoria.RealizaAuditoria();

        return odontoDente;
    }

    /// <summary>
    /// Adds one empty-situation face row for each face configured on the tooth's six face slots. If
    /// no Dente is passed, it is looked up by the entry's DenteCod.
    /// </summary>
    private void GravaFacesDente(OdontoDente odontoDente, Dente? dente = null, bool executaSave = false)
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        dente ??= contexto.Dentes.Where(x => x.DenteSu == odontoDente.DenteCod).FirstOrDefault();
        if (dente == null)
        {
            throw new SmartErrorException("Parâmetro dente incorreto");
        }

        // The loop runs over the face table rather than the slots, so a face code that fills two
        // slots still yields a single row.
        var faces = contexto.Faces.ToList();

        foreach (var face in faces)
        {
            if (dente.DenteFaceLeft == face.FaceCod || dente.DenteFaceRight == face.FaceCod || dente.DenteFaceTop == face.FaceCod || dente.DenteFaceLow == face.FaceCod || dente.DenteFaceCenter == face.FaceCod || dente.DenteFaceFundo == face.FaceCod)
            {
                var odontoDenteFace = new OdontoDenteFace();
                odontoDenteFace.OdontoDenteFaceCod = _contadorTabela.ObterContador("ODF", 0);
                odontoDenteFace.OdontoDenteCod = odontoDente.OdontoDenteCod;
                odontoDenteFace.FaceCod = face.FaceCod;
                odontoDenteFace.FaceSituacaoCod = ""; // Isso sempre será vazio
                contexto.Add(odontoDenteFace);
            }
        }


        // When executaSave is false, the added rows stay in this method's own context, which is
        // disposed on return, so nothing is written.
        if (executaSave)
        {
            _auditoria.IniciaQuery();
            contexto.SaveChanges();
            _auditoria.RealizaAuditoria();
        }
    }

    /// <summary>
    /// Returns the location entries whose status is "S", copied into DTOs. It returns an empty list
    /// when none match.
    /// </summary>
    public List<DTOOdontoLocal> BuscarLocal()
    {
        using var contexto = _smartDbOdontoContext.CreateDbContext();

        // Inicializa a lista de retorno
        var lst = new List<DTOOdontoLocal>();

        // Filtra e projeta os dados
        var query = contexto.OdontoLocals
            .Where(OdontoLocal => OdontoLocal.OdontoLocalStatus == "S")
            .Select(OdontoLocal => new
            {
                OdontoLocalId = OdontoLocal.OdontoLocalId,
                OdontoLocalDescr = OdontoLocal.OdontoLocalDescr,
                OdontoLocalStatus = OdontoLocal.OdontoLocalStatus
            });

        // Mapeia os resultados para o DTO
        foreach (var item in query)
        {
            // The query runs while this loop enumerates it, and each projected row becomes one
            // DTO.
            var odontoLocal = new DTOOdontoLocal
            {
                OdontoLocalId = item.OdontoLocalId,
                OdontoLocalDescr = item.OdontoLocalDescr,
                OdontoLocalStatus = item.OdontoLocalStatus
            };

            lst.Add(odontoLocal);
        }

        return lst;
    }


}
