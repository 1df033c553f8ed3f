using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.Recepcao;
using Smart.Business.DTO.Recepcao.PacienteUnidade;
using Smart.Business.DTO.TabelaDePreco;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.BLLTabelaDePrecoSest
{
    public class BLLTabelaDePreco : BLL
    {
        private readonly IDbContextFactory<SmartDbTabelaDePrecoContext> _smartDbTabelaDePrecoContext;

        public string strCodUnidade;
        public string strStrCodUnidade;

        public bool precoEmpresa;

        public BLLTabelaDePreco(IDbContextFactory<SmartDbTabelaDePrecoContext> smartDbTabelaDePrecoContext, Business.Service.RTF rtf, IServiceProvider serviceProvider,
                                DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache,
                                SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) :
                                base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbTabelaDePrecoContext = smartDbTabelaDePrecoContext;
        }

        /// <summary>
        /// Obter o valor de um determinado procedimento
        /// </summary>
        /// <param name="dtoRequest">Objeto de requisição</param>
        /// <returns></returns>
        /// <exception cref="SmartWarningException"></exception>
        public List<DTOTabelaDePreco> ObterValorPadraoContrato(DTOTabelaDePreco[] dtoRequest)
        {
            List<DTOTabelaDePreco> lDTOResult = new List<DTOTabelaDePreco>();

            foreach (DTOTabelaDePreco dto in dtoRequest)
            {
                if (dto.smkTpCod.IsNullOrEmpty() || dto.smkCod.IsNullOrEmpty() || dto.strCod.IsNullOrEmpty())
                {
                    throw new SmartWarningException("É necessário informar todos os parametros para a requisição");
                }

                strCodUnidade = dto.strCod;
                if (dto.precoEmpresa != null)
                {
                    precoEmpresa = dto.precoEmpresa.Value;
                }

                if (strCodUnidade.IsNullOrEmpty())
                {
                    throw new Exception("O Código do setor precisa ser informado.");
                }

                // The unit code and the company-price flag are copied into instance fields before
                // this call, and the overload reads them from there. A request that omits
                // precoEmpresa keeps the flag from an earlier item in the same array.
                DTOTabelaDePreco response = ObterValorPadraoContrato(dto.pacReg, dto.smkTpCod, dto.smkCod);

                lDTOResult.Add(response);
            }

            return lDTOResult;
        }

        /// <summary>
        /// Obter o valor de um determinado procedimento
        /// </summary>
        /// <param name="pacReg">Registro Paciente</param>
        /// <param name="smkTipo">Tipo do procedimento Mdt</param>
        /// <param name="smkCod">Código do procedimento Mdt</param>
        /// <returns></returns>
        /// <exception cref="SmartWarningException"></exception>
        public DTOTabelaDePreco ObterValorPadraoContrato(int pacReg, string smkTipo, string smkCod)
        {
            using (SmartDbTabelaDePrecoContext _contexto = _smartDbTabelaDePrecoContext.CreateDbContext())
            {
                int empAtendimento = 0;
                decimal preco = 0.00m;
                List<decimal> lPreco = new List<decimal>();
                bool precoAplicado = false;
                bool possuiEmpresa = false;

                Pac? pac = _contexto.Pacs.Where(x => x.PacReg == pacReg).FirstOrDefault();

                ClsPac? clsPac = _contexto.ClsPacs.Where(x => x.ClsPPacReg == pacReg).FirstOrDefault();

                List<PacEmp> lPacEmp = _contexto.PacEmps.Where(x => x.PacEPacReg == pacReg && x.PacEIndDelLogica == "S").ToList();

                // strCodUnidade must be set before this method runs, because the unit lookup and
                // ValidarAbrangencia both read that field.
                Str? str = _serviceProvider.GetRequiredService<BLLRecepcao>().BuscarUnidadeSetor(strCodUnidade);

                // The resolved code is stored so that ValidarAbrangencia can match contract
                // coverage on either the requested code or the code of the resolved Str.
                strStrCodUnidade = str.StrCod;

                // The company that owns the unit picks the agreement (Cnv), and through it the
                // price table used below.
                empAtendimento = str.StrEmpCod.Value;

                if (clsPac == null)
                {
                    throw new SmartWarningException("Paciente sem cadastro de classificação");
                }

                // A patient with no linked company rows sets this flag. Such a patient is priced
                // only by classification, against the unit company's agreement.
                if (lPacEmp.Count == 0)
                {
                    possuiEmpresa = true;
                }

                Cnv cnv = ObterConvenioEmpresa(empAtendimento, _contexto);
                DTOTabelaDePreco objResult = new DTOTabelaDePreco();

                if (possuiEmpresa)
                {
                    Pre pre = ObterTabelaPrecoSmk(smkTipo, smkCod, cnv, _contexto);

                    try
                    {
                        lPreco.Add(ObterValorPorClassificacao(clsPac, pre));
                    }
                    catch (SmartWarningException ex)
                    {
                        // Apenas registra o erro.
                        objResult.msgErro = ex.Message;
                    }
                }
                else
                {
                    for (int i = 0; i < lPacEmp.Count; i++)
                    {
                        // In company-price mode the contracts are skipped. Each linked company's
                        // own agreement table supplies column P7.
                        if (precoEmpresa)
                        {
                            try
                            {
                                lPreco.Add(ObterValorPrecoEmpresa(lPacEmp[i].PacEEmpCod, smkTipo, smkCod, _contexto));
                            }
                            catch (SmartWarningException ex)
                            {
                                objResult.msgErro = ex.Message;
                            }
                            // A company counts as applied even when its lookup raised a warning.
                            // The warning text is kept in msgErro and later warnings overwrite
                            // earlier ones.
                            precoAplicado = true;
                        }
                        else
                        {
                            // Buscar o contrato da empresa
                            List<CtrSs> lCtrSs = _contexto.CtrSss.Where(x => x.CtrSEmpCod == lPacEmp[i].PacEEmpCod).ToList();
                            // Coverage is checked once per company and shared by all of that
                            // company's contracts.
                            bool existeAbrangenciaParaEmpresa = ValidarAbrangencia(_contexto, lPacEmp[i].PacEEmpCod);

                            for (int a = 0; a < lCtrSs.Count; a++)
                            {
                                CtrSs ctrSs = lCtrSs[a];
                                try
                                {
                                    lPreco.Add(ObterValor(pacReg, str, ctrSs, clsPac, cnv, smkTipo, smkCod, _contexto, existeAbrangenciaParaEmpresa));
                                }
                                catch (SmartWarningException ex)
                                {
                                    objResult.msgErro = ex.Message;
                                }

                                // Any contract row found counts as applied, so the warning below
                                // fires only when no linked company has any contract row.
                                precoAplicado = true;
                            }

                        }
                    }

                    if (!precoAplicado)
                    {
                        throw new SmartWarningException("Nenhuma empresa vinculada ao paciente possui cadastro de contrato ativo.");
                    }
                }

                // The lowest price across every company and contract is the one returned. For
                // example, a company price of 80.00 and a contract price of 65.00 give 65.00.
                preco = lPreco.Count > 0 ? lPreco.Min() : 0.00m;

                // Garantir que o preço não seja negativo
                if (preco < 0.00m)
                {
                    preco = 0.00m;
                }

                objResult.pacReg = pacReg;
                objResult.smkTpCod = smkTipo;
                objResult.smkCod = smkCod;
                objResult.strCod = strCodUnidade;
                objResult.valor = preco;

                return objResult;
            }
        }

        /// <summary>
        /// Verificar se a untidade possui abrangencia no contrato da empresa
        /// </summary>
        /// <param name="_contexto"></param>
        /// <param name="pacEmpCod"></param>
        private bool ValidarAbrangencia(SmartDbTabelaDePrecoContext _contexto, int pacEmpCod)
        {
            // Validação de contrato pela abrangencia da Unidade/Setor informada
            // Busca na tabela CtrSsStr buscar todos os itens com o Str relacionado a Unidade ou Setor passado

            var lCtrSsStr = _contexto.CtrSsStrs.Where(x => (x.CtrSsStrCod == strCodUnidade || x.CtrSsStrCod == strStrCodUnidade || x.CtrSsStrCod == "999") && x.CtrSsEmpCod == pacEmpCod).AsNoTracking().ToList();
            if (lCtrSsStr.Count == 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Buscar o valor na tabela de preço
        /// </summary>
        /// <param name="smkTipo"></param>
        /// <param name="smkCod"></param>
        /// <param name="cnv"></param>
        /// <param name="_contexto"></param>
        /// <returns></returns>
        /// <exception cref="SmartWarningException"></exception>
        private Pre ObterTabelaPrecoSmk(string smkTipo, string smkCod, Cnv cnv, SmartDbTabelaDePrecoContext _contexto)
        {
            // The agreement's own table (CnvTab) is searched first, and the base table (CnvBase)
            // only when the procedure is not found there.
            Pre? pre = _contexto.Pres.Where(x => x.PreTabCod == cnv.CnvTab && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo).FirstOrDefault();

            if (pre == null)
            {
                pre = _contexto.Pres.Where(x => x.PreTabCod == cnv.CnvBase && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo).FirstOrDefault();
            }

            if (pre == null)
            {
                Smk? smk = _contexto.Smks.Where(x => x.SmkCod == smkCod && x.SmkTipo == smkTipo).FirstOrDefault();
                // The procedure name is looked up only to build the message. If the procedure
                // itself does not exist, the name part is empty.
                throw new SmartWarningException("Item não encontrado na tabela de preço: " + smk?.SmkNome);
            }

            return pre;
        }

        /// <summary>
        /// Buscar o convenio da empresa selecionada
        /// </summary>
        /// <param name="empAtendimento"></param>
        /// <param name="_contexto"></param>
        /// <returns></returns>
        /// <exception cref="SmartWarningException"></exception>
        private Cnv ObterConvenioEmpresa(int empAtendimento, SmartDbTabelaDePrecoContext _contexto)
        {
            // Only the first agreement linked to the company is used.
            Cnv? cnv = _contexto.Cnvs.Where(x => x.CnvEmpCod == empAtendimento).FirstOrDefault();

            if (cnv == null)
            {
                //O convenio que representa esta empresa não foi encontrado
                throw new SmartWarningException("Convênio da empresa especificada não encontrado.");
            }
            
            return cnv;
        }

        /// <summary>
        /// Obter o valor pela classificação do paciente
        /// </summary>
        /// <param name="clsPac"></param>
        /// <param name="pre"></param>
        /// <returns></returns>
        private decimal ObterValorPorClassificacao(ClsPac clsPac, Pre pre)
        {
            // The columns are chosen by group and code. In "COM", code "002" uses P5 and any other
            // code uses P4. In "TRA", category "001" uses P9 and "002" uses P10. Every other case
            // falls back to P4. A missing value counts as 0.
            if (clsPac.ClsPTpGrupo == "COM")
            {
                if (clsPac.ClsPTpCod == "002")
                {
                    return pre.PreVlrP5 ?? 0;
                }
                else
                {
                    return pre.PreVlrP4 ?? 0;
                }
            }
            else if (clsPac.ClsPTpGrupo == "TRA")
            {
                if (clsPac.ClsPCatCod == "001")
                {
                    return pre.PreVlrP9 ?? 0;
                }
                else if (clsPac.ClsPCatCod == "002")
                {
                    return pre.PreVlrP10 ?? 0;
                }
            }

            return pre.PreVlrP4 ?? 0;
        }

        /// <summary>
        /// Obter preço clf/set/abrangencia
        /// </summary>
        /// <param name="pacReg"></param>
        /// <param name="str"></param>
        /// <param name="ctrSs"></param>
        /// <param name="clsPac"></param>
        /// <param name="cnv"></param>
        /// <param name="smkTipo"></param>
        /// <param name="smkCod"></param>
        /// <param name="_contexto"></param>
        /// <param name="possuiAbrangencia"></param>
        /// <returns></returns>
        /// <exception cref="SmartWarningException"></exception>
        private decimal ObterValor(int pacReg, Str str, CtrSs ctrSs, ClsPac clsPac, Cnv cnv, string smkTipo, string smkCod,
                            SmartDbTabelaDePrecoContext _contexto, bool possuiAbrangencia)
        {
            Pre pre = ObterTabelaPrecoSmk(smkTipo, smkCod, cnv, _contexto);

            bool cobertura = ProjetoCoberto(ctrSs, clsPac);

            DateTime dataAtual = DateTime.Now;

            // Avalia se o contrato esta vigente
            if (dataAtual > ctrSs.CtrSDtVigFim || !possuiAbrangencia)
            {
                return ObterValorPorClassificacao(clsPac, pre);
            }

            // Unidade
            if (ctrSs.CtrSIndServProc == "A")
            {
                return pre.PreVlrP1 ?? 0;
            }
            // Setor
            else if (ctrSs.CtrSIndServProc == "B")
            {
                return pre.PreVlrP2 ?? 0;
            }
            // Geral
            else if (ctrSs.CtrSIndServProc == "C")
            {
                return pre.PreVlrP3 ?? 0;
            }
            // Outras tabelas de preço
            else if (ctrSs.CtrSIndServProc == "O")
            {
                // For "O", the secondary tables win only when every one of them lists the
                // procedure. Otherwise the standard P4 price is used.
                var retorno = ObterValorConvenioOutrasTabelas(str, clsPac, smkTipo, smkCod, ctrSs, _contexto);
                if (!retorno.Item2)
                {
                    return pre.PreVlrP4 ?? 0;
                }

                return retorno.Item1;
            }

            // Cobertura do convenio

            // Tipo de cobertura de beneficiario é (D)esconto
            if (ctrSs.CtrSTipoCobBen == "D")
            {
                // Projeto cobre ou contrato é coletivo
                if (cobertura || ctrSs.CtrSTipoCtr == "C")
                {
                    decimal precoResult = pre.PreVlrP4 ?? 0;
                    // The discount is a percentage of P4. For example, 200.00 with 15 percent
                    // gives 30.00 off, so 170.00 is returned. A percentage above 100 produces a
                    // negative value, which the caller raises to 0.
                    decimal desconto = (precoResult / 100) * (ctrSs.CtrSPercDesc ?? 0);

                    return precoResult - desconto;
                }
                else
                {
                    return pre.PreVlrP4 ?? 0;
                }
            }
            // Tipo de cobertura de beneficiario é (G)ratuidade
            else if (ctrSs.CtrSTipoCobBen == "G")
            {
                // Projeto cobre
                if (cobertura)
                {
                    return 0.00m;
                }
                else
                {
                    return pre.PreVlrP4 ?? 0;
                }
            }
            // Tipo de cobertura de beneficiario é de (T)itular e dependente
            else if (ctrSs.CtrSTipoCobBen == "T")
            {
                // Projeto cobre
                if (cobertura)
                {
                    // Se for titular retorna o valor 9
                    if (clsPac.ClsPCatCod == "001")
                    {
                        return pre.PreVlrP9 ?? 0;
                    }
                    // Se for dependente retorna o valor 10
                    else
                    {
                        return pre.PreVlrP10 ?? 0;
                    }
                }
                else
                {
                    return pre.PreVlrP4.Value;
                }
            }

            // retorno zerado se não entrar em nenhum caso de verificação de preço
            return 0.00m;
        }

        /// <summary>
        /// Verifica se para o convenio o projeto cobre o paciente
        /// </summary>
        /// <param name="ctrSs"></param>
        /// <param name="clsPac"></param>
        /// <returns></returns>
        private bool ProjetoCoberto(CtrSs ctrSs, ClsPac clsPac)
        {
            // ctr_tipo_cobertura	Char	1	Facultativo	Tipo de cobertura.  (I) – Somente segurados;  (F) – Todos de forma gratuita;
            // ctr_tipo_cob_ben	    Char	1	Facultativo	Tipo de cobertura de beneficiário.  (G) – Gratuidade; (D) - Desconto
            // cls_ptpgrupo		    Char	3	Sim		    Chave: Tipo de grupo do paciente. Veja tabela ClsP_TipoGrupo. 
            // cls_pcatcod		    Char	3	Sim		    Chave: Categoria do paciente. Veja a tabela ClsP_Categoria
            // ctr_stipoctr		    Char	1	Facultativo	Conteúdo: Tipo de contrato (I) - Individual, (C) - Coletivo 

            // A cobertura será verdadeira quando
            // Tipo de paciente e contrato for do tipo Individual e o beneficiario for do tipo Titular (Individual, Titular)
            if ((ctrSs.CtrSTipoCobertura == "I" && clsPac.ClsPCatCod == "001") ||
                // Todos do tipo de paciente do contrato do tipo gratuito
                ctrSs.CtrSTipoCobertura == "F")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Obter o preço do convenio de outras tabelas de preço secundarias
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ctrSs"></param>
        /// <param name="_contexto"></param>
        /// <returns></returns>
        private (decimal, bool) ObterValorConvenioOutrasTabelas(Str str, ClsPac clsPac, string smkTipo, string smkCod, CtrSs ctrSs,
                                                          SmartDbTabelaDePrecoContext _contexto)
        {
            decimal preco = 0.00m;
            DateTime dthoje = DateTime.Now;

            // The applicable rows are those whose company code is less than or equal to the unit's
            // company and whose validity window contains the current time. They are taken in
            // CtrSaOrdem order.
            List<CtrSsApt> lCtrSsApt = _contexto.CtrSsApts.Where(x => x.CtrSaEmpCod <= str.StrEmpCod && x.CtrSaDthrIni <= dthoje && x.CtrSaDthrVcto >= dthoje).OrderBy(c => c.CtrSaOrdem).ToList();

            if (lCtrSsApt.Count == 0)
            {
                return (preco, false);
            }

            for (int i = 0; i < lCtrSsApt.Count; i++)
            {
                List<Pre> lPre = _contexto.Pres.Where(x => x.PreTabCod == lCtrSsApt[i].CtrSaCodTab && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo).ToList();

                if (lPre.Count > 0)
                {
                    // The first table seeds the price and later tables can only lower it. For
                    // example, 90.00, 75.00 and 82.00 give 75.00.
                    if (i == 0)
                    {
                        preco = lPre[0].PreVlrP4 ?? 0;
                    }
                    // Buscar o valor do preco menor da tabela de preço
                    else if (lPre[0].PreVlrP4.Value < preco)
                    {
                        preco = lPre[0].PreVlrP4 ?? 0;
                    }
                }
                else // Procedimento não cadastrado na tabela de preço
                {
                    // One table missing the procedure discards the whole secondary result, even if
                    // earlier tables matched.
                    return (preco, false);
                }
            }

            return (preco, true);
        }

        /// <summary>
        /// Obter preço de convenio PrecoEmp
        /// </summary>
        /// <param name="pacEmp"></param>
        /// <param name="smkTipo"></param>
        /// <param name="smkCod"></param>
        /// <param name="_contexto"></param>
        /// <returns></returns>
        private decimal ObterValorPrecoEmpresa(int pacEmp, string smkTipo, string smkCod,
                            SmartDbTabelaDePrecoContext _contexto)
        {
            decimal preco = 0.00m;

            // This looks up the linked company's own agreement, not the one for the unit's
            // company, and reads only CnvTab with no fallback to the base table.
            Cnv cnv = _contexto.Cnvs.Where(x => x.CnvEmpCod == pacEmp).FirstOrDefault();

            if (cnv == null)
            {
                throw new SmartWarningException("Convênio da empresa especificada não encontrado.");
            }

            Pre? pre = _contexto.Pres.Where(x => x.PreTabCod == cnv.CnvTab && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo).FirstOrDefault();

            // A procedure missing from the table yields 0 here rather than a warning.
            if (pre != null)
            {
                preco = pre.PreVlrP7 ?? 0;
            }

            return preco;
        }

    }
}
