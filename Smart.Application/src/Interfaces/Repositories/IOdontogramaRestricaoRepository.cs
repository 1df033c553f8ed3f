/*
 * Declares the data-access contract for dental-chart restriction checks, repeated across five
 * scopes named Dente, Arcada, Hemiarco, Sextante and Local. For each scope there are three
 * plan-keyed lookups that take a DTOOdontoPlano: single restrictions (RtcLan), set restrictions
 * (RtcConjuSmk with RtcConju), and two-procedure restrictions (RestricaoSmk1 with RestricaoSmk2).
 * Lookups keyed by rtcConjuId fetch one set's members. Integer count methods then take an
 * odontoCod, scope codes, SMK codes, an optional psvCod and date bounds. Every member returns a
 * Task.
 */
using Smart.Domain.Entities;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Smart.Application.DTO.OdontogramaMod;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IOdontogramaRestricaoRepository
    {
        /// <summary>
        /// Single-restriction lookups receive only the plan DTO, so any scope key they use must
        /// come from inside that DTO rather than from a separate argument.
        /// </summary>
        Task<List<RtcLan>> BuscarDenteRestricaoAsync(DTOOdontoPlano plano);
        Task<List<RtcLan>> BuscarArcadaRestricaoAsync(DTOOdontoPlano plano);
        Task<List<RtcLan>> BuscarHemiarcoRestricaoAsync(DTOOdontoPlano plano);
        Task<List<RtcLan>> BuscarSextanteRestricaoAsync(DTOOdontoPlano plano);
        Task<List<RtcLan>> BuscarLocalRestricaoAsync(DTOOdontoPlano plano);

        /// <summary>
        /// Set lookups return a named tuple, so callers read Restricoes and Conjuntos by name, and
        /// both lists arrive from one awaited call.
        /// </summary>
        Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarDenteConjuntoAsync(DTOOdontoPlano plano);
        Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarArcadaConjuntoAsync(DTOOdontoPlano plano);
        Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarHemiarcoConjuntoAsync(DTOOdontoPlano plano);
        Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarSextanteConjuntoAsync(DTOOdontoPlano plano);
        Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarLocalConjuntoAsync(DTOOdontoPlano plano);

        /// <summary>
        /// Two-procedure lookups also return a named tuple, here pairing RestricaoSmk1 items as
        /// Restricoes with RestricaoSmk2 items as Restricoes2.
        /// </summary>
        Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarDCDoisProcedimentosAsync(DTOOdontoPlano plano);
        Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarACDoisProcedimentosAsync(DTOOdontoPlano plano);
        Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarHCDoisProcedimentosAsync(DTOOdontoPlano plano);
        Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarSCDoisProcedimentosAsync(DTOOdontoPlano plano);
        Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarLCDoisProcedimentosAsync(DTOOdontoPlano plano);

        /// <summary>
        /// The professional for a set comes back as a plain string, not an entity.
        /// </summary>
        Task<string> BuscarProfissionalConjuntoAsync(int rtcConjuId);
        Task<List<RtcConjuSmk>> BuscarDenteConjuntoPorConjuIdAsync(int rtcConjuId);
        /// <summary>
        /// Declared as a non-nullable Odonto, unlike the OdontoPlano? lookups further down.
        /// </summary>
        Task<Odonto> BuscarOdontoAsync(int odontoCod);
        /// <summary>
        /// The Dente set count requires odontoDenteCod, while the Arcada, Hemiarco and Sextante set
        /// counts take nullable scope codes. listaSmk carries the SMK codes as one string rather
        /// than a list, and usarInicioExecucao is a flag passed alongside the dataInicio/dataFim
        /// pair.
        /// </summary>
        Task<int> ContarPlanosDenteConjuntoAsync(int odontoCod, int odontoDenteCod, string listaSmk, bool bloquear, int? psvCod, DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao);

        Task<List<RtcConjuSmk>> BuscarArcadaConjuntoPorConjuIdAsync(int rtcConjuId);
        /// <summary>
        /// Arcada takes two nullable keys, odontoArcadaCod and arcadaCod, so either may be passed
        /// as null. The Hemiarco and Sextante set counts have the same shape.
        /// </summary>
        Task<int> ContarPlanosArcadaConjuntoAsync(
                                    int odontoCod,
                                    int? odontoArcadaCod,
                                    int? arcadaCod,
                                    string listaSmk,
                                    bool bloquear,
                                    int? psvCod,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        Task<List<RtcConjuSmk>> BuscarHemiarcoConjuntoPorConjuIdAsync(int rtcConjuId);
        Task<int> ContarPlanosHemiarcoConjuntoAsync(
                                    int odontoCod,
                                    int? odontoHemiarcoCod,
                                    int? hemiarcoCod,
                                    string listaSmk,
                                    bool bloquear,
                                    int? psvCod,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        Task<List<RtcConjuSmk>> BuscarSextanteConjuntoPorConjuIdAsync(int rtcConjuId);
        Task<int> ContarPlanosSextanteConjuntoAsync(
                                    int odontoCod,
                                    int? odontoSextanteCod,
                                    int? sextanteCod,
                                    string listaSmk,
                                    bool bloquear,
                                    int? psvCod,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        Task<List<RtcConjuSmk>> BuscarLocalConjuntoPorConjuIdAsync(int rtcConjuId);
        /// <summary>
        /// The Local set count has only odontoLocalCod and no second scope code, unlike the Arcada,
        /// Hemiarco and Sextante variants.
        /// </summary>
        Task<int> ContarPlanosLocalConjuntoAsync(
                                    int odontoCod,
                                    int? odontoLocalCod,
                                    string listaSmk,
                                    bool bloquear,
                                    int? psvCod,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        /// <summary>
        /// The two-procedure lists for one set come from two separate calls, not from the tuple
        /// returned by the plan-keyed lookups.
        /// </summary>
        Task<List<RestricaoSmk2>> BuscarRestricaoSmk2PorConjuIdAsync(int rtcConjuId);
        Task<List<RestricaoSmk1>> BuscarRestricaoSmk1PorConjuIdAsync(int rtcConjuId);

        /// <summary>
        /// Two-procedure counts take one SMK string, rtcConjuSmk, and a filtrarPsvDiferente flag
        /// beside psvCod. Unlike the set counts, they have no bloquear flag.
        /// </summary>
        Task<int> ContarPlanosDenteDoisProcedimentosAsync(
                                    int odontoCod,
                                    int odontoDenteCod,
                                    string rtcConjuSmk,
                                    int? psvCod,
                                    bool filtrarPsvDiferente,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        Task<int> ContarPlanosArcadaDoisProcedimentosAsync(
                                    int odontoCod,
                                    int odontoArcadaCod,
                                    string rtcConjuSmk,
                                    int? psvCod,
                                    bool filtrarPsvDiferente,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        Task<int> ContarPlanosHemiarcoDoisProcedimentosAsync(
                                    int odontoCod,
                                    int odontoHemiarcoCod,
                                    string rtcConjuSmk,
                                    int? psvCod,
                                    bool filtrarPsvDiferente,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        Task<int> ContarPlanosSextanteDoisProcedimentosAsync(
                                    int odontoCod,
                                    int odontoSextanteCod,
                                    string rtcConjuSmk,
                                    int? psvCod,
                                    bool filtrarPsvDiferente,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        /// <summary>
        /// odontoLocalCod is nullable here, which makes this the only two-procedure count whose
        /// scope code may be null.
        /// </summary>
        Task<int> ContarPlanosLocalDoisProcedimentosAsync(
                                    int odontoCod,
                                    int? odontoLocalCod,
                                    string rtcConjuSmk,
                                    int? psvCod,
                                    bool filtrarPsvDiferente,
                                    DateTime dataInicio,
                                    DateTime dataFim,
                                    bool usarInicioExecucao);

        /// <summary>
        /// The nullable OdontoPlano? result means callers must handle a null return.
        /// </summary>
        Task<OdontoPlano?> BuscarPrimeiroPlanoDentePorSmkAsync(int odontoDenteCod, string smkCod);
        /// <summary>
        /// Restriction counts take four nullable dates: one pair for an InicioExecucao range and
        /// one for an Execucao range, so any of the four may be passed as null.
        /// </summary>
        Task<int> ContarPlanosDenteRestricaoAsync(
                                int odontoCod,
                                int odontoDenteCod,
                                string smkCod,
                                int?  psvCod,
                                DateTime? dataInicioInicioExecucao,
                                DateTime? dataFimInicioExecucao,
                                DateTime? dataInicioExecucao,
                                DateTime? dataFimExecucao);

        /// <summary>
        /// The Arcada, Hemiarco, Sextante and Local first-plan lookups take a nullable scope code,
        /// while the Dente lookup requires one.
        /// </summary>
        Task<OdontoPlano?> BuscarPrimeiroPlanoArcadaPorSmkAsync(int? odontoArcadaCod, string smkCod);
        Task<int> ContarPlanosArcadaRestricaoAsync(
                                int odontoCod,
                                int? odontoArcadaCod,
                                int? arcadaCod,
                                string smkCod,
                                int? psvCod,
                                DateTime? dataInicioInicioExecucao,
                                DateTime? dataFimInicioExecucao,
                                DateTime? dataInicioExecucao,
                                DateTime? dataFimExecucao);

        Task<OdontoPlano?> BuscarPrimeiroPlanoHemiarcoPorSmkAsync(int? odontoHemiarcoCod, string smkCod);
        Task<int> ContarPlanosHemiarcoRestricaoAsync(
                                int odontoCod,
                                int? odontoHemiarcoCod,
                                int? hemicarcoCod,
                                string smkCod,
                                int? psvCod,
                                DateTime? dataInicioInicioExecucao,
                                DateTime? dataFimInicioExecucao,
                                DateTime? dataInicioExecucao,
                                DateTime? dataFimExecucao);

        Task<OdontoPlano?> BuscarPrimeiroPlanoSextantePorSmkAsync(int? odontoSextanteCod, string smkCod);
        /// <summary>
        /// The Sextante count names its dates absIni, absFim, cfgIni and cfgFim, and adds geral and
        /// ambasArcadas flags that default to false, so callers passing only the dates get false
        /// for both.
        /// </summary>
        Task<int> ContarPlanosSextanteRestricaoAsync(
                                int odontoCod,
                                int? odontoSextanteCod,
                                int? sextanteCod,
                                string smkCod,
                                int? psvCod,
                                DateTime? absIni,
                                DateTime? absFim,
                                DateTime? cfgIni,
                                DateTime? cfgFim,
                                bool geral = false,
                                bool ambasArcadas = false);

        Task<OdontoPlano?> BuscarPrimeiroPlanoLocalPorSmkAsync(int? odontoLocalCod, string smkCod);
        /// <summary>
        /// The Local count adds isExecucao and isSimultaneo, both false by default when omitted.
        /// </summary>
        Task<int> ContarPlanosLocalRestricaoAsync(
                                int     odontoCod,
                                int?    odontoLocalCod,
                                string  smkCod,
                                int?    psvCod,
                                DateTime? dataInicioInicioExecucao,
                                DateTime? dataFimInicioExecucao,
                                DateTime? dataInicioExecucao,
                                DateTime? dataFimExecucao,
                                bool      isExecucao  = false,
                                bool      isSimultaneo = false);
    }
}
