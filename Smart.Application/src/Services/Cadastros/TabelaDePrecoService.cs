/*
 * Prices services and materials, and maintains the price rows and price tables those prices come
 * from. One group of methods resolves a patient's contract value. For each linked company it
 * prices the item per contract, or from the company's own agreement, and keeps the lowest value.
 * Warnings raised along the way are turned into msgErro instead of aborting. Another group reads
 * and upserts price rows and tables, and each save ends in a single unit-of-work commit.
 * CalcPrecoAsync prices one item through DadosSmmAsync and BuscarCotacaoComFallbackAsync, and
 * ExplosaoAsync expands kits and components into new lines, filtered by RestCnvStrXDtAsync and
 * given sample codes by TipoAmostraAsync and CodAmostraPorAmoAsync.
 */
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.TabelaDePreco;
using Smart.Application.ServiceUtil;

namespace Smart.Application.Services.Cadastros
{
    /// <summary>
    /// Business problems surface as SmartWarningException in the contract and maintenance methods
    /// and as SmartErrorException in CalcPrecoAsync; no method here catches the latter.
    /// </summary>
    public sealed class TabelaDePrecoService
    {
        private readonly ITabelaDePrecoRepository _tabelaDePrecoRepository;
        private readonly IRecepcaoRepository _recepcaoRepository;
        private readonly IConvenioRepository _convenioRepository;
        /// <summary>
        /// Only the three Salvar methods call CommitAsync, and they call it last, after every
        /// entity has been inserted or changed.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILabApoioRepository _labApoioRepository;
        /// <summary>
        /// Supplies the user name passed to ObterDceAsync when a restriction carries a condition
        /// id.
        /// </summary>
        private readonly IRequestContextLabApoio _requestContextLab;
        /// <summary>
        /// Read through GetIni(section, key, default) for the ATENDE settings that pick the
        /// collection-date rule, label validation, collector login and the sample-code format.
        /// </summary>
        private readonly Ini _ini;
        /// <summary>
        /// Hands out the "ETI" sequence (keyed by a numeric prefix or series) and the "NAM"
        /// sequence used when new sample codes are built.
        /// </summary>
        private readonly ContadorTabela _contadorTabela;

        public TabelaDePrecoService(
            ITabelaDePrecoRepository tabelaDePrecoRepository,
            IRecepcaoRepository recepcaoRepository,
            IConvenioRepository convenioRepository,
            IUnitOfWork unitOfWork,
            ILabApoioRepository labApoioRepository,
            IRequestContextLabApoio requestContextLabApoio,
            Ini ini,
            ContadorTabela contadorTabela)
        {
            _tabelaDePrecoRepository = tabelaDePrecoRepository;
            _recepcaoRepository = recepcaoRepository;
            _convenioRepository = convenioRepository;
            _unitOfWork = unitOfWork;
            _labApoioRepository = labApoioRepository;
            _requestContextLab = requestContextLabApoio;
            _ini = ini;
            _contadorTabela = contadorTabela;
        }

        /// <summary>
        /// Prices each request item independently through the scalar overload and returns the
        /// results in the same order as the input array.
        /// </summary>
        public async Task<List<DTOValorPadraoContrato>> ObterValorPadraoContrato(DTOValorPadraoContrato[] dtoRequest)
        {
            List<DTOValorPadraoContrato> resultados = new List<DTOValorPadraoContrato>();
            foreach (DTOValorPadraoContrato item in dtoRequest)
            {
                // The first item missing any of the three codes throws and aborts the whole batch,
                // discarding results already computed for earlier items.
                if (string.IsNullOrEmpty(item.smkTpCod) || string.IsNullOrEmpty(item.smkCod) || string.IsNullOrEmpty(item.strCod))
                {
                    throw new SmartWarningException("É necessário informar todos os parametros para a requisição");
                }
                // A null precoEmpresa is treated as false, which selects the per-contract path
                // rather than the company-price path.
                bool precoEmpresa = item.precoEmpresa ?? false;
                DTOValorPadraoContrato resultado = await ObterValorPadraoContrato(item.pacReg, item.smkTpCod, item.smkCod, item.strCod, precoEmpresa);
                resultados.Add(resultado);
            }
            return resultados;
        }

        /// <summary>
        /// Returns the lowest non-negative price the patient can get for the item. It uses the
        /// community price when the patient has no company, or else the company price or the
        /// contract prices of every linked company.
        /// </summary>
        public async Task<DTOValorPadraoContrato> ObterValorPadraoContrato(int pacReg, string smkTipo, string smkCod, string strCod, bool precoEmpresa)
        {
            int G_EMP_COD = 0;
            decimal valorMin = 0.00m;
            List<decimal> valorAux = new List<decimal>();
            bool bExecutouRotina = false;
            bool bBuscarValorComunidade = false;

            // All three lookups run before the null check on clsPac. The sector found for strCod
            // must exist and have a company code, because StrEmpCod.Value is read unconditionally.
            var clsPac = await _tabelaDePrecoRepository.BuscarClassificacaoPacienteAsync(pacReg);
            var pacEmp = await _tabelaDePrecoRepository.BuscarPacienteEmpresasAsync(pacReg);
            var str = await _recepcaoRepository.BuscarUnidadeSetor(strCod);
            string strStrCodUnidade = str.StrCod;
            G_EMP_COD = str.StrEmpCod.Value;

            // A patient without a classification gets a zero price with no msgErro and no further
            // lookups.
            if (clsPac == null)
            {
                return new DTOValorPadraoContrato
                {
                    pacReg = pacReg,
                    smkTpCod = smkTipo,
                    smkCod = smkCod,
                    strCod = strCod,
                    valor = 0.00m
                };
            }

            // With no linked companies the community price is used, taken from the agreement of
            // the sector's company.
            if (pacEmp.Count == 0)
            {
                bBuscarValorComunidade = true;
            }

            // The agreement is resolved from the sector's company even when every later price
            // comes from the patients' companies, so a missing agreement fails the call before any
            // pricing.
            var cnv = await _tabelaDePrecoRepository.ObterConvenioPorEmpresaAsync(G_EMP_COD);
            if (cnv == null)
            {
                throw new SmartWarningException("Convênio da empresa especificada não encontrado.");
            }

            DTOValorPadraoContrato dtoTabelaDePreco = new DTOValorPadraoContrato();

            // Only the classification column is used here, and a missing price row leaves valorAux
            // empty with the warning kept in msgErro.
            if (bBuscarValorComunidade)
            {
                var pre = await ObterTabelaPrecoSmkAsync(smkTipo, smkCod, cnv);
                try
                {
                    valorAux.Add(ObterValorPorClassificacao(clsPac, pre));
                }
                catch (SmartWarningException oex)
                {
                    dtoTabelaDePreco.msgErro = oex.Message;
                }
            }
            else
            {
                for (int i = 0; i < pacEmp.Count; i++)
                {
                    // In company-price mode each company counts as executed even if its price
                    // lookup throws, so the final "no active contract" check cannot fire in this
                    // mode.
                    if (precoEmpresa)
                    {
                        try
                        {
                            // Each company contributes its own agreement's P7 value, or 0 when its
                            // table has no row for the item.
                            valorAux.Add(await ObterValorPrecoEmpresaAsync(pacEmp[i].PacEEmpCod, smkTipo, smkCod));
                        }
                        catch (SmartWarningException oex)
                        {
                            dtoTabelaDePreco.msgErro = oex.Message;
                        }
                        bExecutouRotina = true;
                    }
                    else
                    {
                        // Coverage (abrangência) is checked once per company for both the
                        // requested sector and its unit, and then shared by all of that company's
                        // contracts.
                        var listCtrSs = await _tabelaDePrecoRepository.BuscarContratosPorEmpresaAsync(pacEmp[i].PacEEmpCod);
                        bool possuiAbrangencia = await _tabelaDePrecoRepository.ValidarAbrangenciaAsync(pacEmp[i].PacEEmpCod, strCod, strStrCodUnidade);

                        for (int j = 0; j < listCtrSs.Count; j++)
                        {
                            var ctrSs = listCtrSs[j];
                            try
                            {
                                // Each contract adds one candidate value. A warning from one
                                // contract is stored and the loop goes on, so later contracts can
                                // still supply a price.
                                valorAux.Add(await ObterValorAsync(pacReg, str, ctrSs, clsPac, cnv, smkTipo, smkCod, possuiAbrangencia));
                            }
                            catch (SmartWarningException oex)
                            {
                                // msgErro keeps only the last warning message, because each catch
                                // overwrites the previous one.
                                dtoTabelaDePreco.msgErro = oex.Message;
                            }
                            bExecutouRotina = true;
                        }
                    }
                }

                // Reached only when the patient has companies but none of them returned any
                // contract.
                if (!bExecutouRotina)
                {
                    throw new SmartWarningException("Nenhuma empresa vinculada ao paciente possui cadastro de contrato ativo.");
                }
            }

            // Takes the cheapest candidate, and an empty list yields 0. For example, candidates
            // {120, 80, 95} give 80. Negative values are clamped to 0 below.
            valorMin = valorAux.DefaultIfEmpty(0.00m).Min();
            if (valorMin < 0.00m)
            {
                valorMin = 0.00m;
            }

            dtoTabelaDePreco.pacReg = pacReg;
            dtoTabelaDePreco.smkTpCod = smkTipo;
            dtoTabelaDePreco.smkCod = smkCod;
            dtoTabelaDePreco.strCod = strCod;
            dtoTabelaDePreco.valor = valorMin;

            return dtoTabelaDePreco;
        }

        /// <summary>
        /// Looks the item up in the agreement's table, passing both CnvTab and CnvBase to the
        /// repository. When nothing is found it throws a warning that names the item, and the name
        /// is empty when the item itself does not exist.
        /// </summary>
        private async Task<Smart.Domain.Entities.Pre> ObterTabelaPrecoSmkAsync(string smkTipo, string smkCod, Smart.Domain.Entities.Cnv cnv)
        {
            var tabelaPreco = await _tabelaDePrecoRepository.ObterTabelaPrecoSmkAsync(smkTipo, smkCod, cnv.CnvTab, cnv.CnvBase);
            if (tabelaPreco == null)
            {
                var smk = await _tabelaDePrecoRepository.ObterSmkPorCodigoAsync(smkTipo, smkCod);
                throw new SmartWarningException($"Item não encontrado na tabela de preço: {smk?.SmkNome}");
            }
            return tabelaPreco;
        }

        /// <summary>
        /// Chooses a price column from the patient's classification group, type and category. Group
        /// "COM" with type "002" gives P5, and any other "COM" gives P4. Group "TRA" with category
        /// "001" or "002" gives P9 or P10. Every other combination, including "TRA" with another
        /// category, falls back to P4, and a null column counts as 0.
        /// </summary>
        private decimal ObterValorPorClassificacao(Smart.Domain.Entities.ClsPac clsPac, Smart.Domain.Entities.Pre pre)
        {
            if (clsPac.ClsPTpGrupo == "COM")
            {
                if (clsPac.ClsPTpCod == "002")
                    return pre.PreVlrP5 ?? 0.00m;
                return pre.PreVlrP4 ?? 0.00m;
            }
            if (clsPac.ClsPTpGrupo == "TRA")
            {
                if (clsPac.ClsPCatCod == "001")
                    return pre.PreVlrP9 ?? 0.00m;
                else if (clsPac.ClsPCatCod == "002")
                    return pre.PreVlrP10 ?? 0.00m;
            }
            return pre.PreVlrP4 ?? 0.00m;
        }

        /// <summary>
        /// Prices one contract for the item. An expired contract or one without coverage uses the
        /// classification price. Otherwise the service indicator picks a fixed column or the
        /// other-tables lookup, and failing that the benefit charge type decides between a
        /// discount, zero, a category column or the full P4 price.
        /// </summary>
        private async Task<decimal> ObterValorAsync(int pacReg, Smart.Domain.Entities.Str str, Smart.Domain.Entities.CtrSs ctrSs, Smart.Domain.Entities.ClsPac clsPac, Smart.Domain.Entities.Cnv cnv, string smkTipo, string smkCod, bool possuiAbrangencia)
        {
            // Fetched before any branch, so an item missing from the agreement table throws here
            // even for contracts that would later return a fixed value.
            var pre = await ObterTabelaPrecoSmkAsync(smkTipo, smkCod, cnv);
            bool projCov = ProjetoCoberto(ctrSs, clsPac);

            // Compares against the local clock, so a contract whose end date has passed falls back
            // to classification pricing on every call.
            if (DateTime.Now > ctrSs.CtrSDtVigFim || !possuiAbrangencia)
            {
                return ObterValorPorClassificacao(clsPac, pre);
            }

            // Indicators "A", "B" and "C" map directly to P1, P2 and P3 and skip the coverage
            // rules entirely.
            var indServProc = ctrSs.CtrSIndServProc;
            if (indServProc == "A")
            {
                return pre.PreVlrP1 ?? 0.00m;
            }

            if (indServProc == "B")
            {
                return pre.PreVlrP2 ?? 0.00m;
            }

            if (indServProc == "C")
            {
                return pre.PreVlrP3 ?? 0.00m;
            }

            // Uses the lowest P4 across the company's eligible contract tables. When any table
            // lacks the item, or no contract qualifies, it uses this agreement's own P4 instead.
            if (indServProc == "O")
            {
                var (valor, encontrado) = await ObterValorConvenioOutrasTabelasAsync(str, clsPac, smkTipo, smkCod, ctrSs);
                return encontrado ? valor : (pre.PreVlrP4 ?? 0.00m);
            }

            // Charge type "D" applies the contract's percentage discount when the project is
            // covered or the contract type is "C".
            if (ctrSs.CtrSTipoCobBen == "D")
            {
                if (projCov || ctrSs.CtrSTipoCtr == "C")
                {
                    decimal preVlrP4 = pre.PreVlrP4 ?? 0.00m;
                    // Example: P4 = 200 and CtrSPercDesc = 15 give 200 / 100 * 15 = 30, so the
                    // result is 170. A null percentage means no discount.
                    decimal desconto = preVlrP4 / 100 * (ctrSs.CtrSPercDesc ?? 0.00m);
                    return preVlrP4 - desconto;
                }
                else
                {
                    return pre.PreVlrP4 ?? 0.00m;
                }
            }

            // Charge type "G" makes a covered project free and charges the full P4 otherwise.
            if (ctrSs.CtrSTipoCobBen == "G")
            {
                if (projCov)
                {
                    return 0.00m;
                }
                else
                {
                    return pre.PreVlrP4 ?? 0.00m;
                }
            }

            // Charge type "T" charges covered projects at P9 for category "001" and at P10 for
            // every other category.
            if (ctrSs.CtrSTipoCobBen == "T")
            {
                if (projCov)
                {
                    if (clsPac.ClsPCatCod == "001")
                        return pre.PreVlrP9 ?? 0.00m;
                    return pre.PreVlrP10 ?? 0.00m;
                }
                else
                {
                    return pre.PreVlrP4 ?? 0.00m;
                }
            }

            // Any other charge type yields 0, and since the caller takes the minimum this makes
            // the whole result 0.
            return 0.00m;
        }

        /// <summary>
        /// Coverage type "F" always counts as covered, while "I" counts only for category "001".
        /// Every other coverage type is not covered.
        /// </summary>
        private bool ProjetoCoberto(Smart.Domain.Entities.CtrSs ctrSs, Smart.Domain.Entities.ClsPac clsPac)
        {
            if ((ctrSs.CtrSTipoCobertura == "I" && clsPac.ClsPCatCod == "001") || ctrSs.CtrSTipoCobertura == "F")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the lowest P4 among the tables of the contracts that qualify as of now for the
        /// sector's company, together with whether every table had the item.
        /// </summary>
        private async Task<(decimal valor, bool encontrado)> ObterValorConvenioOutrasTabelasAsync(Smart.Domain.Entities.Str str, Smart.Domain.Entities.ClsPac clsPac, string smkTipo, string smkCod, Smart.Domain.Entities.CtrSs ctrSs)
        {
            decimal valor = 0.00m;
            var hoje = DateTime.Now;
            // The company comes from the sector, not from the contract passed in, so ctrSs is not
            // used in this lookup.
            var ctrSsApt = await _tabelaDePrecoRepository.ObterContratosAptPorEmpresaAsync(str.StrEmpCod.Value, hoje);
            if (ctrSsApt.Count == 0)
            {
                return (valor, false);
            }

            for (int j = 0; j < ctrSsApt.Count; j++)
            {
                var pre = await _tabelaDePrecoRepository.ObterPrecosPorTabelaSmkAsync(ctrSsApt[j].CtrSaCodTab, smkTipo, smkCod);
                if (pre.Count > 0)
                {
                    // The first table seeds the minimum. Later tables replace it only when their
                    // first price row is cheaper. For example, P4 values 90, then 70, then 85 end
                    // at 70.
                    if (j == 0)
                    {
                        valor = pre[0].PreVlrP4 ?? 0.00m;
                    }
                    else if ((pre[0].PreVlrP4 ?? 0.00m) < valor)
                    {
                        valor = pre[0].PreVlrP4 ?? 0.00m;
                    }
                }
                else
                {
                    // A single table without the item aborts the scan and reports not found, even
                    // if earlier tables had prices.
                    return (valor, false);
                }
            }
            return (valor, true);
        }

        /// <summary>
        /// Gives the P7 value of the first price row in the company's agreement table, or 0 when
        /// the table has no row for the item. An agreement that is missing throws a warning, which
        /// the caller records in msgErro.
        /// </summary>
        private async Task<decimal> ObterValorPrecoEmpresaAsync(int pacEmp, string smkTipo, string smkCod)
        {
            decimal valor = 0.00m;
            var cnv = await _tabelaDePrecoRepository.ObterConvenioPorEmpresaAsync(pacEmp);
            if (cnv == null)
            {
                throw new SmartWarningException("Convênio da empresa especificada não encontrado.");
            }

            var pre = await _tabelaDePrecoRepository.ObterPrecosPorTabelaSmkAsync(cnv.CnvTab, smkTipo, smkCod);
            if (pre.Count > 0)
            {
                valor = pre[0].PreVlrP7 ?? 0.00m;
            }
            return valor;
        }

        /// <summary>
        /// Loads the current price row for editing. It returns null when the agreement's table has
        /// no row for the item, and throws when the agreement, its table or the service is missing.
        /// </summary>
        public async Task<DTOPrecoConvenio?> ObterPrecoParaAlteracaoAsync(string cnvCod, string smkTipo, string smkCod)
        {
            var cnv = await _convenioRepository.BuscarCnvPorCodAsync(cnvCod);
            if (cnv == null)
                throw new SmartWarningException("Convênio não encontrado.");

            // CnvTab wins over CnvBase. When both are null the empty code triggers the warning
            // below.
            string preTabCod = cnv.CnvTab ?? cnv.CnvBase ?? string.Empty;
            if (string.IsNullOrEmpty(preTabCod))
                throw new SmartWarningException("Convênio sem tabela de preço definida (CNV_TAB/CNV_BASE).");

            // The service is validated first, so a missing service is reported even when a price
            // row might exist.
            var smk = await _tabelaDePrecoRepository.ObterSmkPorCodigoAsync(smkTipo, smkCod);
            if (smk == null)
                throw new SmartWarningException("Serviço não encontrado.");

            var pre = await _tabelaDePrecoRepository.ObterPrePorChaveAsync(preTabCod, smkTipo, smkCod);

            if (pre == null)
                return null;

            var dto = PreDTOMapper.ToDtoAlteracao(pre);
            // The mapper builds the DTO from the price row alone, so the agreement code is copied
            // from the argument.
            dto.CnvCod = cnvCod;
            
            return dto;
        }

        /// <summary>
        /// Upserts one price row for an agreement and service, stamps PreUltAjuste and commits
        /// once.
        /// </summary>
        public async Task SalvarPrecoAsync(DTOPrecoConvenio dto)
        {
            var cnv = await _convenioRepository.BuscarCnvPorCodAsync(dto.CnvCod);
            if (cnv == null)
                throw new SmartWarningException("Convênio não encontrado.");

            // An explicit table code in the DTO takes priority over the agreement's CnvTab and
            // then CnvBase.
            string preTabCod = dto.PreTabCod ?? cnv.CnvTab ?? cnv.CnvBase ?? string.Empty;
            if (string.IsNullOrEmpty(preTabCod))
                throw new SmartWarningException("Tabela de preço não identificada.");

            var smk = await _tabelaDePrecoRepository.ObterSmkPorCodigoAsync(dto.SmkTipo, dto.SmkCod);
            if (smk == null)
                throw new SmartWarningException("Serviço não encontrado.");

            var pre = await _tabelaDePrecoRepository.ObterPrePorChaveParaAlteracaoAsync(preTabCod, dto.SmkTipo, dto.SmkCod);

            // No row exists for the table and service key, so a new entity is built and added.
            // Only CommitAsync below persists it.
            if (pre == null)
            {
                pre = PreDTOMapper.ToEntity(dto, preTabCod, dto.SmkTipo, dto.SmkCod);
                // The unit defaults to the DTO value, then the service's SmkStr, then "UN", and
                // the separate flag defaults to "N".
                pre.PreUmoSigla = dto.PreUmoSigla ?? smk.SmkStr ?? "UN";
                pre.PreCoSeparado = dto.PreCoSeparado ?? "N";
                await _tabelaDePrecoRepository.InserirPreAsync(pre);
            }
            else
            {
                // The loaded row is changed in place, and the commit at the end saves those
                // changes along with the timestamp.
                PreDTOMapper.ApplyDto(pre, dto);
            }

            // Set on both paths, so every save, new or edited, records the moment of adjustment.
            pre.PreUltAjuste = DateTime.Now;
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Loads one price-table item for editing by table and service key, and returns null when
        /// the row does not exist.
        /// </summary>
        public async Task<DTOItemTabelaDePreco?> ObterItemPrecoParaAlteracaoAsync(string tabCod, string smkTipo, string smkCod)
        {
            string preTabCod = tabCod ?? string.Empty;
            if (string.IsNullOrEmpty(preTabCod))
                throw new SmartWarningException("Tabela de preço não identificada.");

            // The service check runs only when both codes are filled, while the row lookup below
            // still receives whatever codes were passed, even blank ones.
            if (!string.IsNullOrWhiteSpace(smkTipo) && !string.IsNullOrWhiteSpace(smkCod))
            {
                var smk = await _tabelaDePrecoRepository.ObterSmkPorCodigoAsync(smkTipo, smkCod);
                if (smk == null)
                    throw new SmartWarningException("Serviço não encontrado.");
            }

            var pre = await _tabelaDePrecoRepository.ObterItemPrePorChaveAsync(preTabCod, smkTipo, smkCod);

            if (pre == null)
                return null;

            return ItemPreDTOMapper.ToDto(pre);
        }

        /// <summary>
        /// Returns one page of a table's items together with the total count. page, pageSize and
        /// orderBy go to the repository unchanged.
        /// </summary>
        public async Task<PagedResult<DTOItemTabelaDePreco>> ListarItensPrecoPorTabAsync(string tabCod, int page = 1, int pageSize = 50, string orderBy = "smk")
        {
            if (string.IsNullOrWhiteSpace(tabCod))
                throw new SmartWarningException("Tabela de preço não identificada.");

            // A zero count returns an empty page without running the list query. The page and
            // pageSize asked for are echoed back.
            var total = await _tabelaDePrecoRepository.ContarItensPrePorTabAsync(tabCod);
            if (total == 0)
            {
                return new PagedResult<DTOItemTabelaDePreco>(Array.Empty<DTOItemTabelaDePreco>(), 0, page, pageSize);
            }

            // The count and the page come from separate queries, so Total describes the whole
            // table rather than the page returned.
            var entities = await _tabelaDePrecoRepository.ListarItensPrePorTabAsync(tabCod, page, pageSize, orderBy);
            var items = entities.Select(ItemPreDTOMapper.ToDto).ToList();
            
            return new PagedResult<DTOItemTabelaDePreco>(items, total, page, pageSize);
        }

        /// <summary>
        /// Upserts a price-table item keyed by table and service codes. A new row gets the same
        /// unit and separate-flag defaults as SalvarPrecoAsync, and the row is stamped and
        /// committed once.
        /// </summary>
        public async Task SalvarItemPrecoAsync(DTOItemTabelaDePreco dto)
        {
            // Unlike SalvarPrecoAsync there is no agreement to fall back on, so the DTO must carry
            // the table code.
            string preTabCod = dto.PreTabCod ?? string.Empty;
            if (string.IsNullOrEmpty(preTabCod))
                throw new SmartWarningException("Tabela de preço não identificada.");

            var smk = await _tabelaDePrecoRepository.ObterSmkPorCodigoAsync(dto.PreSmkTipo, dto.PreSmkCod);
            if (smk == null)
                throw new SmartWarningException("Serviço não encontrado.");

            var pre = await _tabelaDePrecoRepository.ObterPrePorChaveParaAlteracaoAsync(preTabCod, dto.PreSmkTipo, dto.PreSmkCod);

            if (pre == null)
            {
                pre = ItemPreDTOMapper.ToEntity(dto, preTabCod, dto.PreSmkTipo, dto.PreSmkCod);
                pre.PreUmoSigla = dto.PreUmoSigla ?? smk.SmkStr ?? "UN";
                pre.PreCoSeparado = dto.PreCoSeparado ?? "N";
                await _tabelaDePrecoRepository.InserirPreAsync(pre);
            }
            else
            {
                // Existing entries are updated with allowEmptyStringsToClear false, unlike creation.
                ItemPreDTOMapper.ApplyDto(pre, dto, allowEmptyStringsToClear: false);
            }

            // The timestamp is applied after the insert or the update and before the single
            // commit, so both paths store it.
            pre.PreUltAjuste = DateTime.Now;
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Runs the page query and the count query with the same filters. Total counts all matches
        /// and ignores Page and PageSize.
        /// </summary>
        public async Task<(List<DTOTabelaDePreco> Tabelas, int Total)> ConsultarTabelaPrecoAsync(DTOTabelaDePreco filtro)
        {
            var entities = await _tabelaDePrecoRepository.ListarTabAsync(
                filtro.TabCod, filtro.TabNome, filtro.TabDelLogica, filtro.Page, filtro.PageSize);

            var total = await _tabelaDePrecoRepository.ContarTabAsync(
                filtro.TabCod, filtro.TabNome, filtro.TabDelLogica);

            return (entities.Select(TabDTOMapper.ToDto).ToList(), total);
        }

        /// <summary>
        /// Inserts the table when its code is new. Otherwise it applies the DTO to the existing
        /// table without letting empty strings clear fields, marks it updated, and commits once.
        /// </summary>
        public async Task SalvarTabAsync(DTOTabelaDePreco dto)
        {
            var existing = await _tabelaDePrecoRepository.ObterTabPorCodigoAsync(dto.TabCod);

            if (existing == null)
            {
                var novo = TabDTOMapper.ToEntity(dto);
                await _tabelaDePrecoRepository.InserirTabAsync(novo);
            }
            else
            {
                TabDTOMapper.ApplyDto(existing, dto, allowEmptyStringsToClear: false);
                await _tabelaDePrecoRepository.AtualizarTabAsync(existing);
            }

            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Prices one item under an agreement. Services use quantity × exchange rate × price (with
        /// urgency), and materials use quantity × price. Kits, and services with components or
        /// X-ray, are exploded into ItensExplodidos and their own value set to -1.
        /// </summary>
        public async Task<DTODadosSmmCalculo> CalcPrecoAsync(
            string smmTpCod,
            string smmCod,
            decimal quantidade,
            string cnvCod,
            DateTime osmDthr,
            string? setorReq = null,
            string? setorExe = null,
            string? plano = null,
            decimal raioX = 0m,
            IReadOnlyList<DTOComponenteCalculoPreco>? componentes = null)
        {
            // Both codes are validated before any repository call, so a blank type or code fails
            // without touching the database.
            if (string.IsNullOrWhiteSpace(smmTpCod))
                throw new SmartErrorException("Tipo do item não informado para cálculo de preço.");

            if (string.IsNullOrWhiteSpace(smmCod))
                throw new SmartErrorException("Código do item não informado para cálculo de preço.");

            var convenio = await _labApoioRepository.BuscarConvenioPorCodigoAsync(cnvCod);

            if (convenio == null)
            {
                throw new SmartErrorException($"Convênio {cnvCod} não encontrado para cálculo de preço.");
            }

            // Materials ("M") are priced from the agreement's material table CnvTabm, and every
            // other type from CnvTab.
            var tabelaPrincipal = smmTpCod == "M"
                ? convenio.CnvTabm
                : convenio.CnvTab;

            // setorExe is passed both as the executing sector and as the material sector. The
            // urgency hours default to 0 and 24 when the agreement leaves them null.
            var dados = await DadosSmmAsync(
                smmTpCod,
                smmCod,
                setorExe,
                setorReq,
                setorExe,
                tabelaPrincipal,
                convenio.CnvBase,
                convenio.CnvCodFilme,
                ehExplosao: false,
                hiniUrgDutil: DecimalToInt(convenio.CnvHiniUrgDutil, 0),
                hfimUrgDutil: DecimalToInt(convenio.CnvHfimUrgDutil, 24),
                hiniUrgSab: DecimalToInt(convenio.CnvHiniUrgSab, 0),
                hfimUrgSab: DecimalToInt(convenio.CnvHfimUrgSab, 24),
                osmDthr: osmDthr);

            var codFilme = convenio.CnvCodFilme;
            // Components make a service explode only when at least one is present. A null list
            // counts as zero.
            var qtdCmp = componentes?.Count ?? 0;
            decimal valor;

            switch (smmTpCod)
            {
                case "S":
                    var moedaServico = dados.Moeda;
                    var cotacaoServico = await BuscarCotacaoComFallbackAsync(moedaServico, cnvCod, osmDthr);
                    // Example: quantity 2, exchange rate 1.5 and ValorCh 60 give 180. A missing
                    // exchange rate resolves to 0, which makes the value 0.
                    valor = quantidade * cotacaoServico * dados.ValorCh;

                    if (qtdCmp > 0 || raioX > 0)
                    {
                        dados.ItensExplodidos = await ExplosaoAsync(
                            smmTpCod,
                            valor,
                            quantidade,
                            raioX,
                            osmDthr,
                            componentes ?? Array.Empty<DTOComponenteCalculoPreco>(),
                            codFilme,
                            setorReq,
                            setorExe,
                            convenio,
                            cnvCod,
                            plano);
                        // An exploded service carries -1 as its own value, with its price spread
                        // over the lines in ItensExplodidos.
                        valor = -1m;
                    }
                    break;

                case "M":
                    // The agreement's film code is priced by the "FLM" exchange rate times raioX
                    // instead of quantity. For example, a rate of 0.337 times 10 truncates to
                    // 3.37.
                    if (!string.IsNullOrWhiteSpace(codFilme) && smmCod == codFilme)
                    {
                        var cotacaoFilme = await BuscarCotacaoComFallbackAsync("FLM", cnvCod, osmDthr);
                        valor = Truncar(cotacaoFilme * raioX, 2);
                    }
                    else
                    {
                        // Other materials use only quantity times ValorCh, with no exchange rate
                        // and no urgency, since DadosSmmAsync raises ValorCh only for services.
                        valor = quantidade * dados.ValorCh;
                    }
                    break;

                // Kits are always exploded with a base value of 0, whether or not components were
                // passed, and then marked -1.
                case "K":
                    dados.ItensExplodidos = await ExplosaoAsync(
                        smmTpCod,
                        0m,
                        quantidade,
                        raioX,
                        osmDthr,
                        componentes ?? Array.Empty<DTOComponenteCalculoPreco>(),
                        codFilme,
                        setorReq,
                        setorExe,
                        convenio,
                        cnvCod,
                        plano);
                    valor = -1m;
                    break;

                default:
                    throw new SmartErrorException($"Tipo de item {smmTpCod} não suportado para cálculo de preço.");
            }

            // Rounds half away from zero. For example, 12.345 becomes 12.35 and -1 stays -1.
            dados.ValorReal = Math.Round(valor, 2, MidpointRounding.AwayFromZero);
            dados.TabelaPrincipal = tabelaPrincipal;
            return dados;
        }

        /// <summary>
        /// Expands the components into new order lines, each priced like CalcPrecoAsync but with
        /// the component quantity multiplied by the parent quantity. Lines refused by the
        /// restriction check are skipped, and each surviving line gets sample data from
        /// TipoAmostraAsync before it is appended.
        /// </summary>
        private async Task<IReadOnlyList<DTONovaSmm>> ExplosaoAsync(
            string tipoPai,
            decimal valorItem,
            decimal quantidade,
            decimal raioX,
            DateTime osmDthr,
            IReadOnlyList<DTOComponenteCalculoPreco> componentesOriginais,
            string? codFilme,
            string? setorReq,
            string? setorExe,
            Smart.Domain.Entities.Cnv convenio,
            string cnvCod,
            string? plano)
        {
            var itensExplodidos = new List<DTONovaSmm>();
            // Works on a copy because film lines are inserted into the list while it is being
            // walked.
            var componentes = componentesOriginais.ToList();
            var contador = 0;

            // The parent's X-ray film line goes first, so it is priced before any component.
            if (raioX > 0 && !string.IsNullOrWhiteSpace(codFilme))
            {
                componentes.Insert(
                    0,
                    new DTOComponenteCalculoPreco
                    {
                        Tipo = "M",
                        Codigo = codFilme,
                        Quantidade = raioX,
                        Repete = null
                    });
            }

            // An index loop is used instead of foreach because the list can grow during iteration
            // when a service queues its own film line.
            while (contador < componentes.Count)
            {
                var componente = componentes[contador++];
                // A component marked "N" is skipped when a line with the same type and code was
                // already produced earlier in this explosion.
                if (componente.Repete == "N" && itensExplodidos.Any(x => x.SmmTpcod == componente.Tipo && x.SmmCod == componente.Codigo))
                    continue;

                // Example: component quantity 3 and parent quantity 2 give 6 units for the line.
                var qtdTotal = componente.Quantidade * quantidade;
                var isFilme = componente.Tipo == "M" && componente.Codigo == codFilme;

                // The film line skips the service lookup, so it has no service record, certificate
                // code or sample type.
                var smk = isFilme
                    ? null
                    : await _labApoioRepository.BuscarSmkPorCodigoAsync(componente.Tipo, componente.Codigo);

                // Materials keep the caller's executing sector. Services use their own SmkStr
                // sector when they have one.
                var setorExeItem = componente.Tipo == "M"
                    ? setorExe
                    : smk?.SmkStr ?? setorExe;

                var tabelaPrincipal = componente.Tipo == "M"
                    ? convenio.CnvTabm
                    : convenio.CnvTab;

                var dados = await DadosSmmAsync(
                    componente.Tipo,
                    componente.Codigo,
                    setorExeItem,
                    setorReq,
                    setorExe,
                    tabelaPrincipal,
                    convenio.CnvBase,
                    codFilme,
                    ehExplosao: true,
                    hiniUrgDutil: DecimalToInt(convenio.CnvHiniUrgDutil, 0),
                    hfimUrgDutil: DecimalToInt(convenio.CnvHfimUrgDutil, 24),
                    hiniUrgSab: DecimalToInt(convenio.CnvHiniUrgSab, 0),
                    hfimUrgSab: DecimalToInt(convenio.CnvHfimUrgSab, 24),
                    osmDthr: osmDthr);

                // The authorization string comes back as a sequence of flag characters. Here the
                // age is passed as 0, the LTA code is blank and the attendance is "ASS".
                var autoriza = await RestCnvStrXDtAsync(
                    cnvCod,
                    componente.Tipo,
                    componente.Codigo,
                    plano,
                    dados.MedicoExecutante,
                    smk?.SmkCtf ?? "",
                    setorReq,
                    idade: 0,
                    ltaCod: "",
                    atend: "ASS",
                    data: osmDthr);

                // Skips the line when the first flag is "N" or the second is "S". The default
                // "SN000000000000" returned when there is no restriction passes both checks.
                if (autoriza.StartsWith("N", StringComparison.Ordinal))
                    continue;
                if (autoriza.Length > 1 && autoriza[1] == 'S')
                    continue;

                decimal valor;
                if (componente.Tipo == "S")
                {
                    // Services use their price currency's exchange rate and the urgency-adjusted
                    // ValorCh, as in CalcPrecoAsync.
                    var cotacao = await BuscarCotacaoComFallbackAsync(dados.Moeda, cnvCod, osmDthr);
                    valor = qtdTotal * cotacao * dados.ValorCh;

                    // A service with its own X-ray quantity queues another film line right after
                    // it in the list.
                    if (dados.RaioX > 0 && !string.IsNullOrWhiteSpace(codFilme))
                    {
                        componentes.Insert(
                            contador,
                            new DTOComponenteCalculoPreco
                            {
                                Tipo = "M",
                                Codigo = codFilme,
                                Quantidade = dados.RaioX,
                                Repete = null
                            });
                    }
                }
                else if (isFilme)
                {
                    var cotacaoFilme = await BuscarCotacaoComFallbackAsync("FLM", cnvCod, osmDthr);
                    // Films are priced from the "FLM" rate times the total X-ray quantity,
                    // truncated to 2 decimals.
                    valor = Truncar(cotacaoFilme * qtdTotal, 2);
                }
                else
                {
                    valor = qtdTotal * dados.ValorCh;
                }

                // A film line always records quantity 1, with its quantity folded into the value.
                // The value is rounded away from zero and then stored as float.
                var item = new DTONovaSmm
                {
                    SmmTpcod = componente.Tipo,
                    SmmCod = componente.Codigo,
                    SmmQt = isFilme ? 1m : qtdTotal,
                    SmmVlr = (float)Math.Round(valor, 2, MidpointRounding.AwayFromZero),
                    SmmStr = dados.SetorExecutante,
                    SmmMed = (int)dados.MedicoExecutante,
                    SmmExec = "A",
                    SmmSfat = "A"
                };

                // Runs before the Add, so itensExplodidos passed as the earlier items never
                // contains the current line.
                await TipoAmostraAsync(item, componente.Tipo, componente.Codigo, smk?.SmkTipoAmostra, osmDthr, itensExplodidos);

                itensExplodidos.Add(item);
            }

            return itensExplodidos;
        }

        /// <summary>
        /// Builds the pricing data for one item: executing sector and its default professional,
        /// currency, X-ray quantity, CCV code, base value and urgency-adjusted value. Kits, items
        /// without a price row, and the film return zero values.
        /// </summary>
        private async Task<DTODadosSmmCalculo> DadosSmmAsync(
            string smmTpCod,
            string smmCod,
            string? setorExe,
            string? setorReq,
            string? setorMat,
            string tabelaPrincipal,
            string tabelaBase,
            string? codFilme,
            bool ehExplosao,
            int hiniUrgDutil,
            int hfimUrgDutil,
            int hiniUrgSab,
            int hfimUrgSab,
            DateTime osmDthr)
        {
            // A blank executing sector becomes the material sector for materials and "999" for
            // everything else.
            setorExe = string.IsNullOrWhiteSpace(setorExe)
                ? smmTpCod == "M" ? setorMat : "999"
                : setorExe;

            long medicoExecutante = 0;
            // Materials inside an explosion never look up a professional. The "999" sector is
            // never looked up either, so both keep 0.
            if (!ehExplosao || smmTpCod != "M")
            {
                if (setorExe != "999")
                {
                    var setorExecutante = await _labApoioRepository.BuscarSetorPorCodigoAsync(setorExe ?? "");
                    medicoExecutante = setorExecutante?.StrPsvDef ?? 0;
                }
            }

            // Kits return before any price lookup. Their value comes only from the exploded
            // components.
            if (smmTpCod == "K")
            {
                return new DTODadosSmmCalculo
                {
                    SetorExecutante = setorExe ?? "",
                    Moeda = "",
                    RaioX = 0,
                    ValorCh = 0,
                    MedicoExecutante = medicoExecutante,
                    PreCcv = "",
                    ValorReal = 0,
                    HoraEspecial = false
                };
            }

            var ehFilme = smmTpCod == "M" && smmCod == codFilme;
            // The principal table is passed in both of the first two table arguments, followed by
            // the base table.
            var preco = await _labApoioRepository.BuscarPrecoCalculoAsync(
                smmTpCod,
                smmCod,
                tabelaPrincipal,
                tabelaPrincipal,
                tabelaBase);
            // With no price row the result has ValorCh 0, so quantity-based values become 0 and
            // the line is still produced.
            if (preco == null)
            {
                return new DTODadosSmmCalculo
                {
                    SetorExecutante = setorExe ?? "",
                    Moeda = "",
                    RaioX = 0,
                    ValorCh = 0,
                    MedicoExecutante = medicoExecutante,
                    PreCcv = "",
                    ValorReal = 0,
                    HoraEspecial = false
                };
            }

            var preCcv = preco.PreCcv ?? "";
            // The film returns ValorCh 0 because callers price it from the "FLM" exchange rate.
            // PreCcv is still kept.
            if (ehFilme)
            {
                return new DTODadosSmmCalculo
                {
                    SetorExecutante = setorExe ?? "",
                    Moeda = "",
                    RaioX = 0,
                    ValorCh = 0,
                    MedicoExecutante = medicoExecutante,
                    PreCcv = preCcv,
                    ValorReal = 0,
                    HoraEspecial = false
                };
            }

            // Column 1 is the default. A requesting sector with StrPadraoPreco from 1 to 4 selects
            // that column instead, and any other value is ignored.
            var padraoPreco = 1;

            var setorRequisitante = string.IsNullOrWhiteSpace(setorReq)
                ? null
                : await _labApoioRepository.BuscarSetorPorCodigoAsync(setorReq);
            if (setorRequisitante?.StrPadraoPreco > 0 && setorRequisitante.StrPadraoPreco <= 4)
                padraoPreco = (int)setorRequisitante.StrPadraoPreco!.Value;

            var precos = new[]
            {
                preco.PreVlrP1 ?? 0,
                preco.PreVlrP2 ?? 0,
                preco.PreVlrP3 ?? 0,
                preco.PreVlrP4 ?? 0
            };

            var urgencias = new[]
            {
                preco.PreUrgP1 ?? 0,
                preco.PreUrgP2 ?? 0,
                preco.PreUrgP3 ?? 0,
                preco.PreUrgP4 ?? 0
            };

            // Example: padraoPreco 3 selects P3 and, below, PreUrgP3. Null columns count as 0.
            var valorReal = precos[padraoPreco - 1];
            var valorCh = valorReal;
            var horaEspecial = false;

            // Urgency applies only to services and only when the weekday window is not the default
            // 0 to 24. A changed Saturday window alone does not trigger the check.
            if ((hiniUrgDutil != 0 || hfimUrgDutil != 24) && smmTpCod == "S")
            {
                var feriado = await _labApoioRepository.ExisteFeriadoAsync(osmDthr, setorReq ?? "");
                if (feriado || EhHorarioUrgencia(osmDthr, hiniUrgDutil, hfimUrgDutil, hiniUrgSab, hfimUrgSab))
                {
                    // Example: a base of 50 with a 20 percent urgency gives 50 × 1.2 = 60.
                    // ValorReal keeps the unadjusted 50.
                    valorCh = valorReal * (1 + urgencias[padraoPreco - 1] / 100);
                    horaEspecial = true;
                }
            }

            return new DTODadosSmmCalculo
            {
                SetorExecutante = setorExe ?? "",
                Moeda = preco.PreUmoSigla ?? "",
                RaioX = preco.PreRx ?? 0,
                ValorCh = valorCh,
                MedicoExecutante = medicoExecutante,
                PreCcv = preCcv,
                ValorReal = valorReal,
                HoraEspecial = horaEspecial
            };
        }

        /// <summary>
        /// Builds the coverage and authorization string for an item from the agreement
        /// restrictions. The fields are fixed-width: cover flag, pre-authorization flag, 4-digit
        /// daily limit, 4-digit interval limit, a 4-character interval field, then the
        /// password-hour flag and the observation.
        /// </summary>
        private async Task<string> RestCnvStrXDtAsync(
            string cnvCod,
            string smkTipo,
            string smkCod,
            string? plano,
            long psvCod,
            string? ctfCod,
            string? setorSolic,
            long idade,
            string? ltaCod,
            string? atend,
            DateTime data)
        {
            var auxAtend = atend;
            var osmSerie = 0L;
            var osmNum = 0L;
            var pacReg = 0L;
            var hspNum = 0L;

            // An atend of the form "INT|1.234|55|7" is split into atend "INT", series 1, number
            // 234, patient 55 and hospitalization 7. With "ASS", as passed by ExplosaoAsync, there
            // is no "|" and all ids stay 0.
            if (!string.IsNullOrWhiteSpace(auxAtend) && auxAtend.Contains('|'))
            {
                var separador = auxAtend;
                atend = GetToken(ref separador, "|");
                var osmToken = GetToken(ref separador, "|");
                if (!string.IsNullOrWhiteSpace(osmToken))
                {
                    var osmPart = osmToken;
                    osmSerie = LongOrZero(GetToken(ref osmPart, "."));
                    osmNum = LongOrZero(osmPart);
                }
                if (!string.IsNullOrWhiteSpace(separador))
                {
                    pacReg = LongOrZero(GetToken(ref separador, "|"));
                    hspNum = LongOrZero(GetToken(ref separador, "|"));
                }
            }

            // The service is read only when no certificate code was given, so its SmkCtf can fill
            // the gap.
            var smk = string.IsNullOrWhiteSpace(ctfCod)
                ? await _labApoioRepository.BuscarSmkPorCodigoAsync(smkTipo, smkCod)
                : null;
            ctfCod = !string.IsNullOrWhiteSpace(ctfCod)
                ? ctfCod
                : smk?.SmkCtf ?? "";

            // A missing requesting sector becomes the "%" pattern, and an age outside 0 to 999 is
            // sent as 0.
            var restricoes = await _labApoioRepository.BuscarRestricoesConvenioAsync(
                cnvCod,
                smkTipo,
                smkCod,
                plano,
                psvCod,
                ctfCod,
                setorSolic ?? "%",
                idade < 0 || idade > 999 ? 0 : idade,
                ltaCod,
                atend,
                data);

            // A restriction with no condition id is the default. The first restriction with a
            // condition id whose ObterDceAsync description is non-blank overrides it.
            var restricao = restricoes.FirstOrDefault(x => (x.ResDceId ?? 0) == 0);
            foreach (var restricaoComDce in restricoes.Where(x => (x.ResDceId ?? 0) > 0))
            {
                var id = "";
                var xData = data;
                var vPac = (int)pacReg;
                var vHsp = (int)hspNum;
                if (osmNum > 0)
                {
                    id = $"{osmSerie}.{osmNum}";
                }
                var dceTmpDescricao = await _labApoioRepository.ObterDceAsync(
                    (int)(restricaoComDce.ResDceId ?? 0),
                    vPac,
                    smkTipo,
                    id,
                    xData,
                    vHsp,
                    _requestContextLab.ClaimsSmartLabApoio.Usuario ?? "");

                if (!string.IsNullOrWhiteSpace(dceTmpDescricao))
                {
                    restricao = restricaoComDce;
                    break;
                }
            }

            // With no applicable restriction the item is covered, with no pre-authorization and
            // zero limits.
            if (restricao == null)
            {
                return "SN000000000000";
            }

            // A zero interval zeroes the interval quantity on the entity itself, which forces the
            // plain four-digit interval form below.
            if ((restricao.ResIntervalo ?? 0) == 0)
            {
                restricao.ResIntervaloQt = 0;
            }

            var cobre = string.IsNullOrWhiteSpace(restricao.ResCobre) ? "S" : restricao.ResCobre;
            var autoPrev = string.IsNullOrWhiteSpace(restricao.ResAutoPrev) ? "N" : restricao.ResAutoPrev;
            var qtdeLimDia = restricao.ResQtdeLimDia ?? 0;
            var qtdeLimInt = restricao.ResQtdeLimInt ?? 0;
            var intervalo = restricao.ResIntervalo ?? 0;
            var intervaloQt = restricao.ResIntervaloQt ?? 0;
            var horaSenhaAuto = restricao.ResSenhaAutoPrev ?? "N";
            var cobreBloq = restricao.ResCobreBloq ?? "N";
            var obs = restricao.ResObs ?? "";

            // The password-hour flag is dropped entirely when it is "N" and there is no
            // observation, which keeps the string at 14 characters.
            if (horaSenhaAuto == "N" && obs == "")
            {
                horaSenhaAuto = "";
            }

            // When the item is not covered, the second flag comes from ResCobreBloq instead of the
            // pre-authorization setting.
            if (cobre == "N")
            {
                autoPrev = cobreBloq;
            }

            // Outside "INT" attendance, a positive interval quantity gives "Q" plus a 3-digit
            // interval and becomes the interval limit. Example: interval 30 with quantity 3 gives
            // "Q030" and limit 0003. Otherwise the interval is written with 4 digits, as in
            // "0030".
            var varQtdeLim = intervaloQt > 0 && atend != "INT"
                ? "Q" + intervalo.ToString("000")
                : intervalo.ToString("0000");

            if (intervaloQt > 0 && atend != "INT")
            {
                qtdeLimInt = intervaloQt;
            }

            // Example: covered "S", no pre-authorization, daily limit 2, no interval quantity,
            // interval 30 and no observation give "SN000200000030".
            var retorno = $"{cobre}{autoPrev}{qtdeLimDia:0000}{qtdeLimInt:0000}{varQtdeLim}{horaSenhaAuto}{obs}";
            // A covered item that demands an auxiliary gets "A" as its first flag in place of "S".
            if (retorno.StartsWith("S", StringComparison.Ordinal) && restricao.ResIndExigeAux == "S")
            {
                retorno = "A" + retorno[1..];
            }

            // The substitution needs at least 15 characters, which means the password-hour flag or
            // the observation must be present.
            if (retorno.StartsWith("NO", StringComparison.Ordinal) &&
                !string.IsNullOrWhiteSpace(restricao.ResSmkTipoAlter) &&
                !string.IsNullOrWhiteSpace(restricao.ResSmkCodAlter) &&
                retorno.Length >= 15)
            {
                // Overwrites position 2 with the first character of the alternate type, then
                // positions 6 to 13 with the alternate code padded or cut to 8 characters.
                retorno = retorno.Remove(2, 1).Insert(2, restricao.ResSmkTipoAlter[..1]);
                retorno = retorno.Remove(6, 8).Insert(6, restricao.ResSmkCodAlter.PadRight(8).Substring(0, 8));
            }

            return retorno;
        }

        /// <summary>
        /// Fills the collection date, sample code, label sample code and collector login of a new
        /// line from its sample type, the ATENDE settings and the lines produced before it.
        /// </summary>
        private async Task TipoAmostraAsync(DTONovaSmm item, string tipo, string codigo, string? tipoAmostra, DateTime osmDthr, IReadOnlyList<DTONovaSmm> itensAnteriores)
        {
            // The service "ASO" always uses sample type "AS", whatever was passed in.
            if (tipo == "S" && codigo == "ASO")
                tipoAmostra = "AS";

            // With no sample type the line is left untouched, with no collection date, sample or
            // label.
            if (string.IsNullOrWhiteSpace(tipoAmostra))
                return;

            // Sample type "N" skips the collection date but still goes through sample selection
            // below.
            if (tipoAmostra != "N")
            {
                // DT_COL_DEF decides the date source, with DT_COLETA_DEFAULT (itself defaulting to
                // "S") as its fallback. "O" reads the order's date and time, "S" uses the launch
                // date, and either falls back to osmDthr.
                var dtColetaModel = await _ini.GetIni("ATENDE", "DT_COLETA_DEFAULT", "S");
                var dtColetaDefault = await _ini.GetIni("ATENDE", "DT_COL_DEF", dtColetaModel);
                if (dtColetaDefault == "O")
                {
                    item.SmmDthrColeta = await _labApoioRepository.BuscarDataHoraOsAsync(item.SmmOsmSerie, item.SmmOsm) ?? osmDthr;
                }
                else if (dtColetaDefault == "S")
                {
                    item.SmmDthrColeta = item.SmmDthrLanc ?? osmDthr;
                }

                // The latest earlier line that has a collection date overrides the date just
                // chosen, so all lines of one explosion share one date once any line sets it.
                var dataColetaMaisRecente = itensAnteriores.LastOrDefault(x => x.SmmDthrColeta.HasValue)?.SmmDthrColeta;
                if (dataColetaMaisRecente.HasValue)
                {
                    item.SmmDthrColeta = dataColetaMaisRecente;
                }
            }

            var amostras = await _labApoioRepository.BuscarAmostrasServicoAsync(tipo, codigo);
            // The sequence counts earlier lines with the same code that are not cancelled, plus
            // one. For example, two earlier lines give seq 3.
            var seq = itensAnteriores.Count(x => x.SmmCod == codigo && x.SmmExec != "C") + 1;
            var amostra = SelecionarAmostra(amostras, seq);

            // Without a sample record the sample type itself becomes the sample code, unless it is
            // "N" or a code is already set.
            if (amostra == null)
            {
                item.SmmAmoCod ??= tipoAmostra == "N" ? null : tipoAmostra;
                return;
            }

            item.SmmAmoCod = amostra.AmoCod;
            var etiCod = amostra.EtiCod;
            // With VALID_ETI set to "S", a label not registered for this item is discarded and no
            // label sample code is generated.
            var validEti = await _ini.GetIni("ATENDE", "VALID_ETI", "N");
            if (!string.IsNullOrWhiteSpace(etiCod) && validEti == "S")
            {
                var etiquetaValida = await _labApoioRepository.ExisteEtiquetaValidaAsync(etiCod, tipo, codigo);
                if (!etiquetaValida)
                {
                    etiCod = null;
                }
            }

            if (!string.IsNullOrWhiteSpace(etiCod))
            {
                item.SmmCodAmostra = await CodAmostraAsync(item.SmmOsmSerie, item.SmmOsm, etiCod);
                item.SmmEtiCodAmostra = etiCod;
            }

            // Only types "OB" and "OP" carry a collector login, reused from the latest earlier
            // line that has one, else taken from COLETADEIRA where "@" means none. All other types
            // clear it.
            if (tipoAmostra == "OB" || tipoAmostra == "OP")
            {
                item.SmmUsrLoginColeta = itensAnteriores.LastOrDefault(x => !string.IsNullOrWhiteSpace(x.SmmUsrLoginColeta))?.SmmUsrLoginColeta;
                if (string.IsNullOrWhiteSpace(item.SmmUsrLoginColeta))
                {
                    var coletadeira = await _ini.GetIni("ATENDE", "COLETADEIRA", "@");
                    item.SmmUsrLoginColeta = coletadeira == "@" ? null : coletadeira;
                }
            }
            else
            {
                item.SmmUsrLoginColeta = null;
            }
        }

        /// <summary>
        /// Generates a label sample code with no sample or observation filter, which also enables
        /// the import-record retry in CodAmostraPorAmoAsync.
        /// </summary>
        private async Task<string> CodAmostraAsync(short osmSerie, int osmNum, string etiCod)
        {
            return await CodAmostraPorAmoAsync(osmSerie, osmNum, etiCod, null, null);
        }

        /// <summary>
        /// Returns the sample code for an order and label. Counter types "S" and "L" reuse an
        /// existing code or build a new one. Otherwise the code is built from the series, the order
        /// number and a 3-digit sample suffix, or from the alphanumeric generator when U_AMO_ALFA
        /// is "S".
        /// </summary>
        private async Task<string> CodAmostraPorAmoAsync(short osmSerie, int osmNum, string etiCod, string? amoCod, string? obsAmo)
        {
            var etiqueta = await _labApoioRepository.BuscarEtiquetaAsync(etiCod);
            var codAmostra = etiqueta?.CodAmostra;
            var etiContador = etiqueta?.Contador;
            var qtdDigitos = etiqueta?.QtdDigitos ?? 0;
            var prefixo = etiqueta?.Prefixo;
            var sufixo = etiqueta?.Sufixo;
            var cntSerie = 0;

            // Other counter types are switched to "S" when the order number has more than 6 digits
            // or the series is below 10.
            if ((etiContador != "L" && etiContador != "S") &&
                (osmNum.ToString().Length > 6 || osmSerie < 10))
            {
                // The prefix repeats the series' last digit after "7". For example, series 3 gives
                // "733", and that number becomes the counter key.
                prefixo = "7" + osmSerie.ToString("0")[^1] + osmSerie.ToString("0")[^1];
                cntSerie = int.Parse(prefixo);
                etiContador = "S";
            }

            if (etiContador == "S" || etiContador == "L")
            {
                prefixo ??= "";
                sufixo ??= "";
                // A non-positive digit count defaults to 12 total characters.
                qtdDigitos = qtdDigitos <= 0 ? 12 : qtdDigitos;

                // The first search runs with the flag set to true. If it finds nothing and no
                // sample filter was given, a matching import record with indicator "N" allows a
                // second search with the flag false.
                var existente = await _labApoioRepository.BuscarCodAmostraExistenteAsync(
                    osmSerie, osmNum, etiCod, amoCod, obsAmo, true);
                if (string.IsNullOrWhiteSpace(existente) && amoCod == null)
                {
                    var importEtiqueta = await _labApoioRepository.BuscarImportacaoEtiquetaOsAsync(osmSerie, osmNum);
                    if (importEtiqueta.Serie == osmSerie.ToString())
                    {
                        if ((importEtiqueta.Indicador ?? "S") == "N")
                        {
                            existente = await _labApoioRepository.BuscarCodAmostraExistenteAsync(
                                osmSerie, osmNum, etiCod, amoCod, obsAmo, false);
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(existente))
                {
                    return existente;
                }

                if (etiContador == "L")
                {
                    codAmostra ??= "00";
                    var cod = codAmostra.PadLeft(2, '0');
                    // Example: empty prefix, order 1234 and sample code "5" give "001234" + "05" =
                    // "00123405".
                    return prefixo + osmNum.ToString("000000") + cod[^2..];
                }

                // With ETI_CONT_S set to "S" and a numeric prefix, the counter is keyed by the
                // prefix. Otherwise it uses the series-derived key, which is 0 unless set above.
                var iniContadorPrefixo = await _ini.GetIni("ATENDE", "ETI_CONT_S", "N");
                var cont = iniContadorPrefixo == "S" && int.TryParse(prefixo, out var prefixoNumerico)
                    ? prefixoNumerico
                    : cntSerie;

                var counter = await _contadorTabela.ObterContador("ETI", cont);
                // The counter fills the digits left after prefix and suffix, keeping only the
                // rightmost ones. For example, 12 digits with prefix "733" leave 9, and counter 42
                // gives "733000000042". A width of 3 with counter 12345 keeps "345".
                var preencherDigitos = Math.Max(0, qtdDigitos - prefixo.Length - sufixo.Length);
                var contador = preencherDigitos > 0
                    ? counter.ToString().PadLeft(preencherDigitos, '0')[Math.Max(0, counter.ToString().PadLeft(preencherDigitos, '0').Length - preencherDigitos)..]
                    : "";

                return prefixo + contador + sufixo;
            }

            // The counter number returned by the counter table is not used on this path. The
            // alphanumeric code depends only on the "NAM" counter and the client code.
            var amoAlfa = await _ini.GetIni("ATENDE", "U_AMO_ALFA", "N");
            if (amoAlfa == "S")
            {
                return await CodAmostraAlfaAsync();
            }

            // A two-character sample code gets a leading zero, and anything that is not exactly
            // three digits becomes "000".
            codAmostra = codAmostra?.Length == 2 ? "0" + codAmostra : codAmostra;
            if (string.IsNullOrWhiteSpace(codAmostra) || !codAmostra.All(char.IsDigit) || codAmostra.Length != 3)
            {
                codAmostra = "000";
            }

            var numOs = osmNum.ToString();
            if (numOs.Length > 8)
            {
                var serie = osmSerie.ToString("0").Substring(0, 1);
                return serie + numOs[^8..] + codAmostra;
            }

            if (numOs.Length > 6 || osmSerie < 10)
            {
                return "7" + osmSerie.ToString("0")[^1] + osmNum.ToString("00000000")[..8] + codAmostra;
            }

            // Example: series 12, order 3456 and sample "07" give "012" + "003456" + "007" =
            // "012003456007".
            return osmSerie.ToString("000")[..3] + osmNum.ToString("000000")[..6] + codAmostra;
        }

        private async Task<string> CodAmostraAlfaAsync()
        {
            var cliCod = await _labApoioRepository.BuscarCodigoClienteMw20Async();
            var counter = await _contadorTabela.ObterContador("NAM", 0);
            // Builds a 16-character number: "1", the client code padded to 5, then a 10-digit
            // counter. A client code longer than 5 characters exceeds 16, and DecTo35 then returns
            // an empty string.
            var valor = "1" + (cliCod ?? "").PadLeft(5, '0') + counter.ToString("0000000000");
            return DecTo35(valor);
        }

        /// <summary>
        /// No records gives null and a single record is always chosen. When there are several, a
        /// lone record with Seq 0 wins. Otherwise the record whose Seq equals seq is taken, or null
        /// when none matches.
        /// </summary>
        private static LabApoioAmostraServico? SelecionarAmostra(IReadOnlyList<LabApoioAmostraServico> amostras, int seq)
        {
            if (amostras.Count == 0) return null;
            if (amostras.Count == 1) return amostras[0];
            var semSeq = amostras.Where(x => x.Seq == 0).ToList();
            if (semSeq.Count == 1 && semSeq.Count < amostras.Count) return semSeq[0];
            return amostras.FirstOrDefault(x => x.Seq == seq);
        }

        /// <summary>
        /// Converts a decimal string of up to 16 characters by repeated division by the symbol
        /// array's length, appending one symbol per remainder. A zero remainder appends '0'.
        /// </summary>
        private static string DecTo35(string valor)
        {
            // Empty, over-long or non-numeric input returns an empty string, and so does zero,
            // since the loop never runs.
            if (valor.Length == 0 || valor.Length > 16 || !decimal.TryParse(valor, out var numero)) return "";
            var base35 = new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
            var baseLength = base35.Length;
            var resultado = "";
            while (numero > 0)
            {
                var resto = (int)(numero % baseLength);
                numero = Math.Truncate(numero / baseLength);
                resultado = resultado + (resto > 0 ? base35[resto - 1] : '0');
            }
            return resultado;
        }

        /// <summary>
        /// Returns the text before the first separator and advances source past it. Without a
        /// separator it returns the whole remainder and leaves source empty, so repeated calls run
        /// out cleanly.
        /// </summary>
        private static string GetToken(ref string source, string separator)
        {
            var index = source.IndexOf(separator, StringComparison.Ordinal);
            if (index < 0)
            {
                var all = source;
                source = "";
                return all;
            }

            var token = source[..index];
            source = source[(index + separator.Length)..];
            return token;
        }

        /// <summary>
        /// Non-numeric, empty or out-of-range text becomes 0, so malformed ids in atend never
        /// throw.
        /// </summary>
        private static long LongOrZero(string valor)
        {
            return long.TryParse(valor, out var numero) ? numero : 0;
        }

        /// <summary>
        /// Decides whether a time falls in the urgency period. Sundays always count. Saturdays use
        /// the Saturday window and other days the weekday window, and hours outside the window
        /// count as urgent.
        /// </summary>
        private static bool EhHorarioUrgencia(DateTime dataHora, int hiniDutil, int hfimDutil, int hiniSab, int hfimSab)
        {
            var data = dataHora.Date;
            var hora = dataHora.Hour;
            // Hours before 6 belong to the previous day. For example, Wednesday 03:00 is judged as
            // Tuesday, and Monday 03:00 as Sunday, so it is urgent.
            if (hora < 6 && data.DayOfWeek != DayOfWeek.Sunday)
            {
                data = data.AddDays(-1);
            }

            if (data.DayOfWeek == DayOfWeek.Sunday)
            {
                return true;
            }

            var hini = data.DayOfWeek == DayOfWeek.Saturday ? hiniSab : hiniDutil;
            var hfim = data.DayOfWeek == DayOfWeek.Saturday ? hfimSab : hfimDutil;
            // When the start is later than the end, the urgent hours lie between them. For
            // example, with start 22 and end 6, hour 10 is urgent.
            if (hini > hfim)
            {
                return hora >= hfim && hora < hini;
            }

            // Example: with a window from 7 to 19, Tuesday 20:00 is urgent and Tuesday 10:00 is
            // not. The default window from 0 to 24 is never urgent.
            return hora < hini || hora >= hfim;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with ties to even, so 7.5 becomes 8 and
        /// 6.5 becomes 6. Null gives the default.
        /// </summary>
        private static int DecimalToInt(decimal? valor, int padrao)
        {
            return valor.HasValue ? Convert.ToInt32(valor.Value) : padrao;
        }

        /// <summary>
        /// Tries the agreement's own exchange rate for the date, then the rate under code "999",
        /// and finally returns 0, which makes any price multiplied by it 0.
        /// </summary>
        private async Task<decimal> BuscarCotacaoComFallbackAsync(string moeda, string cnvCod, DateTime data)
        {
            return await _labApoioRepository.BuscarCotacaoAsync(moeda, cnvCod, data)
                ?? await _labApoioRepository.BuscarCotacaoAsync(moeda, "999", data)
                ?? 0;
        }

        /// <summary>
        /// Cuts toward zero instead of rounding. For example, 3.379 becomes 3.37 and -3.379 becomes
        /// -3.37.
        /// </summary>
        private static decimal Truncar(decimal valor, int casasDecimais)
        {
            var fator = (decimal)Math.Pow(10, casasDecimais);
            return Math.Truncate(valor * fator) / fator;
        }

        /// <summary>
        /// Total counts every matching row, while Items holds at most one page. Page and PageSize
        /// echo the request.
        /// </summary>
        public record PagedResult<T>(IReadOnlyList<T> Items, int Total, int Page, int PageSize);
    }
}
