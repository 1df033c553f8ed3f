using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Smart.LaudoGen.Contracts;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Util;
using Microsoft.EntityFrameworkCore;

namespace Smart.LaudoGen.Core.Helpers
{
    /// <summary>
    /// Helper para montagem de laudos
    /// </summary>
    public class MontaLaudoGenHelper
    {
        // Contagem global de células (para leucograma - LCT)
        private double _contagemGlobal = 0;
        // Valor do item no leucograma (para leucograma - LCI)
        private double _valorItemLeuco = 0;
        // Flag para identificar se é leucograma
        private bool _isLeucograma = false;

        // Campos especiais e observações
        private string _amoCod = "";
        private string _obsAmostra = "";
        private DateTime? _dtColeta = null;
        
        // Contexto RCL para buscar resultados anteriores
        private List<ResultadoAnteriorInfo> _resultadosAnteriores = null;

        // Contador por campo de resultado anterior, para suportar vários campos do mesmo atributo
        private Dictionary<string, int> _contadorCamposRA = new Dictionary<string, int>();

        // Helper para resultados anteriores
        private class ResultadoAnteriorInfo
        {
            public DateTime RclDthr { get; set; }
            public string RclTxt { get; set; }
            public DateTime? RclDtColeta { get; set; }
        }

        private readonly ILaudoRtfPlaceholderService _rtfService;
        private readonly IDbContextFactory<SmartDbRclContext> _rclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        /// <summary>
        /// Construtor do helper
        /// </summary>
        public MontaLaudoGenHelper(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> rclContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
        {
            _rtfService = rtfService ?? throw new ArgumentNullException(nameof(rtfService));
            _rclContextFactory = rclContextFactory ?? throw new ArgumentNullException(nameof(rclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        /// <summary>
        /// Monta o texto do laudo com descritores filhos, processando campos RTF
        /// </summary>
        /// <param name="smkCod">Código do smark</param>
        /// <param name="rclTxt">Texto do resultado clínico (exame)</param>
        /// <param name="pacReg">Registro do paciente</param>
        /// <param name="rclDthr">Data/hora do resultado</param>
        /// <param name="smkLd">Linha de dados (01=LAB, 02=RM, 04=LAU, 05=DP)</param>
        /// <param name="rclTpcod">Tipo do exame</param>
        /// <param name="amoCod">Código da amostra (opcional)</param>
        /// <param name="obsAmostra">Observação da amostra (opcional)</param>
        /// <param name="dtColeta">Data da coleta (opcional)</param>
        /// <returns>Texto RTF montado do laudo</returns>
        public async Task<string> MontarLaudoGen(
            string smkCod,
            string rclTxt,
            int pacReg,
            DateTime rclDthr,
            string smkLd,
            string rclTpcod,
            string amoCod = "",
            string obsAmostra = "",
            DateTime? dtColeta = null)
        {
            // Per-report state lives in fields, so one instance must not build two reports
            // concurrently.
            _amoCod = amoCod ?? "";
            _obsAmostra = obsAmostra ?? "";
            _dtColeta = dtColeta;
            _resultadosAnteriores = null;
            _contadorCamposRA.Clear(); // Reseta contadores para novo laudo

            // Cria contextos separados para cada tipo de consulta
            using var rclContext = _rclContextFactory.CreateDbContext();
            using var descritorContext = _descritorContextFactory.CreateDbContext();

            string textoFinal = "";
            string rtf = "";
            DateTime? dtAlt = null;
            int? nDscCod = null;
            bool primeiroDescritor = true;

            try
            {
                // Busca descritores do Dic (SEM o contexto RCL)
                var descritores = await descritorContext.Dics
                    .Where(d => d.DicSmk == smkCod && d.DicTpsmk == rclTpcod && !(d.DicTipo == "T" && d.DicIncl == "I"))
                    .OrderBy(d => d.DicN1)
                    .ThenBy(d => d.DicN2)
                    .ThenBy(d => d.DicN3)
                    .ThenBy(d => d.DicDsc)
                    .ToListAsync();

                if (descritores == null || descritores.Count == 0)
                {
                    return "";
                }

                // Processa cada descritor
                foreach (var desc in descritores)
                {
                    // LAU: Ignora descritores com DIC_N2 != 0
                    if (smkLd == "04" && desc.DicN2 != 0)
                    {
                        continue;
                    }

                    nDscCod = desc.DicDsc;

                    // Busca descritor no DSC
                    var dsc = await descritorContext.Dscs.FirstOrDefaultAsync(d => d.DscCod == nDscCod);

                    if (dsc != null)
                    {
                        dtAlt = dsc.DscDthrUltAlter;

                        // Detecta se é leucograma
                        _isLeucograma = !string.IsNullOrEmpty(dsc.DscRot) &&
                                       dsc.DscRot.ToUpper().Contains("LEUCOGR");

                        // Reseta contadores se for leucograma
                        if (_isLeucograma)
                        {
                            _contagemGlobal = 0;
                            _valorItemLeuco = 0;
                        }

                        // Busca o texto RTF do descritor (SEM o contexto RCL)
                        rtf = await _rtfService.BuscarDescritorTexto(nDscCod.Value, dtAlt);

                        if (!string.IsNullOrEmpty(rtf))
                        {
                            // Processa os campos do RTF
                            rtf = await ProcessarCamposRtf(rtf, nDscCod.Value, rclTxt, pacReg, rclTpcod, smkCod, rclDthr, smkLd);

                            // Concatena RTFs (o primeiro é usado inteiro)
                            if (primeiroDescritor)
                            {
                                textoFinal = rtf;
                                primeiroDescritor = false;
                            }
                            else
                            {
                                textoFinal = RtfUtil.PasteRTF(textoFinal, rtf, smkLd);
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }

            // Processa campos de resultados anteriores apenas para LAB
            if (smkLd == "01")
            {
                textoFinal = await ProcessarResultadosAnteriores(textoFinal, pacReg, smkCod, rclDthr, "###############0");
            }

            // Remove campos não preenchidos e chaves
            textoFinal = RtfUtil.RemoverCamposNaoPreenchidos(textoFinal);
            textoFinal = RtfUtil.RetirarChaves(textoFinal);

            return textoFinal;
        }

        /// <summary>
        /// Processa campos do RTF substituindo variáveis especiais
        /// </summary>
        private async Task<string> ProcessarCamposRtf(
            string sTexto,
            int nDscCod,
            string rclTxt,
            int pacReg,
            string rclTpcod,
            string smkCod,
            DateTime rclDthr,
            string smkLd)
        {
            using var descritorContext = _descritorContextFactory.CreateDbContext();

            // Substitui campos especiais (AMO, DTCOLETA, DTHRCOLETA) por texto antes de processar campos @
            sTexto = await SubstituirCamposEspeciaisTexto(sTexto);
            
            var campos = RtfUtil.ExtrairCampos(sTexto);
            var camposComValor = new Dictionary<string, string>();

            // Processa campos especiais primeiro (AMO, DTCOLETA, DTHRCOLETA, OBSAMO)
            foreach (var campo in campos)
            {
                var valorEspecial = await ProcessarCampoEspecial(campo);
                if (valorEspecial != null)
                {
                    camposComValor[campo] = valorEspecial;
                    continue;
                }

                // Verifica se é campo de atributo (@123#45Tipo)
                var matchAtributo = System.Text.RegularExpressions.Regex.Match(campo,
                    @"@(\d+)#(\d{2,3})([A-Z])");
                if (!matchAtributo.Success) continue;

                var campoDscCod = int.Parse(matchAtributo.Groups[1].Value);
                var atrNum = int.Parse(matchAtributo.Groups[2].Value);
                var atrTipo = matchAtributo.Groups[3].Value;

                // Busca formato e unidade do atributo
                var atr = await descritorContext.Atrs
                    .FirstOrDefaultAsync(a => a.AtrDsc == campoDscCod && a.AtrNum == atrNum);

                // A missing ATR row falls back to the integer-only format and an empty unit.
                var formato = atr?.AtrForm ?? "###############0";
                var atrUnid = atr?.AtrUnid ?? "";

                // Busca valor do atributo baseado no tipo
                var valor = await ProcessarTipoAtributo(atrTipo, campoDscCod, atrNum, formato, atrUnid,
                    rclTxt, pacReg, rclTpcod, smkCod, rclDthr, smkLd);

                camposComValor[campo] = valor;
            }

            // Processa RTF e substitui todos os campos
            return _rtfService.ProcessarCamposRTF(sTexto, camposComValor, smkLd);
        }

        /// <summary>
        /// Processa campo especial (AMO, DTCOLETA, DTHRCOLETA, OBSAMO, OBSAMOSTRA)
        /// </summary>
        private async Task<string> ProcessarCampoEspecial(string campo)
        {
            var campoLimpo = campo.StartsWith("@") ? campo.Substring(1) : campo;

            switch (campoLimpo.ToUpper())
            {
                case "AMO":
                    // Se código for 999 e houver observação, usa observação
                    if (_amoCod == "999" && !string.IsNullOrEmpty(_obsAmostra))
                    {
                        return _obsAmostra;
                    }
                    return await BuscarDescricaoAmostra(_amoCod);

                case "OBSAMO":
                case "OBSAMOSTRA":
                    // Campo específico para observação da amostra
                    return !string.IsNullOrEmpty(_obsAmostra) ? _obsAmostra : "X_X_X";

                case "DTCOLETA":
                    return _dtColeta.HasValue ? _dtColeta.Value.ToString("dd/MM/yyyy") : "X_X_X";

                case "DTHRCOLETA":
                    return _dtColeta.HasValue ? _dtColeta.Value.ToString("dd/MM/yyyy HH:mm") : "X_X_X";

                default:
                    return null; // Não é campo especial
            }
        }

        /// <summary>
        /// Substitui campos especiais no texto RTF (AMO, DTCOLETA, DTHRCOLETA, OBSAMO, OBSAMOSTRA)
        /// </summary>
        private async Task<string> SubstituirCamposEspeciaisTexto(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf;

            // Campos especiais e a função que obtém o valor de cada um
            var camposEspeciais = new Dictionary<string, Func<Task<string>>>
            {
                { "AMO", async () =>
                    {
                        // Se código for 999 e houver observação, usa observação
                        if (_amoCod == "999" && !string.IsNullOrEmpty(_obsAmostra))
                        {
                            return _obsAmostra;
                        }
                        return await BuscarDescricaoAmostra(_amoCod);
                    }
                },
                { "DTCOLETA", () => Task.FromResult(_dtColeta.HasValue ? _dtColeta.Value.ToString("dd/MM/yyyy") : "") },
                { "DTHRCOLETA", () => Task.FromResult(_dtColeta.HasValue ? _dtColeta.Value.ToString("dd/MM/yyyy HH:mm") : "") },
                { "OBSAMO", () => Task.FromResult(_obsAmostra ?? "") },
                { "OBSAMOSTRA", () => Task.FromResult(_obsAmostra ?? "") }
            };

            foreach (var campo in camposEspeciais)
            {
                var valor = await campo.Value();

                if (string.IsNullOrEmpty(valor))
                {
                    // Se o valor estiver vazio, remove também o prefixo da linha
                    rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"Material:\s*\\tab\s*" + campo.Key + @"\b", "", RegexOptions.IgnoreCase);
                    rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"Coleta:\s*\\tab\s*" + campo.Key + @"\b", "", RegexOptions.IgnoreCase);
                    rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"Material:\s*" + campo.Key + @"\b", "", RegexOptions.IgnoreCase);
                    rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"Coleta:\s*" + campo.Key + @"\b", "", RegexOptions.IgnoreCase);
                }

                // Substitui \{\{CAMPO\}\}, \{CAMPO\} e CAMPO
                rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"\\{\\{" + campo.Key + @"\\}\\}", valor, RegexOptions.IgnoreCase);
                rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"\\{" + campo.Key + @"\\}", valor, RegexOptions.IgnoreCase);
                // The \b match replaces any standalone word equal to the key anywhere in the RTF,
                // ignoring case. This includes ordinary text such as "amo". DTCOLETA is handled
                // before DTHRCOLETA, but \b keeps it from matching inside the longer name.
                rtf = System.Text.RegularExpressions.Regex.Replace(rtf, @"\b" + campo.Key + @"\b", valor, RegexOptions.IgnoreCase);
            }

            return rtf;
        }

        /// <summary>
        /// Busca descrição da amostra (retorna o próprio código)
        /// </summary>
        private async Task<string> BuscarDescricaoAmostra(string amoCod)
        {
            if (string.IsNullOrEmpty(amoCod)) return "";

            try
            {
                using var descritorContext = _descritorContextFactory.CreateDbContext();
                return amoCod;
            }
            catch
            {
                return amoCod;
            }
        }

        /// <summary>
        /// Processa valor do atributo baseado no tipo
        /// </summary>
        private async Task<string> ProcessarTipoAtributo(
            string atrTipo,
            int dscCod,
            int atrNum,
            string formato,
            string atrUnid,
            string rclTxt,
            int pacReg,
            string rclTpcod,
            string smkCod,
            DateTime rclDthr,
            string smkLd)
        {
            switch (atrTipo.ToUpper())
            {
                case "I":
                    // Interpretação
                    return await _rtfService.BuscarResultadoAtributo(dscCod, atrNum, atrTipo, rclTxt, pacReg,
                        rclTpcod, smkCod, rclDthr) ?? "";

                case "M":
                    // Método
                    return await BuscarMetodo(dscCod, atrNum, rclTxt);

                case "U":
                    // Unidade
                    return await BuscarUnidade(dscCod, atrNum, rclTxt, atrUnid);

                case "R":
                    // Referência
                    return await BuscarReferencia(pacReg, dscCod, atrNum, atrUnid, formato, rclTxt);

                case "W":
                    // Resultado anterior
                    return await BuscarValorResultadoAnterior($"@{dscCod}#{atrNum:D2}{atrTipo}",
                        dscCod, atrNum, rclTxt, pacReg, rclTpcod, smkCod, rclDthr, formato);

                case "Y":
                    // Data do resultado anterior
                    return await BuscarDataResultadoAnterior($"@{dscCod}#{atrNum:D2}{atrTipo}", pacReg, rclTpcod, smkCod, rclDthr);

                case "F":
                    // Fórmula (contagem global x porcentagem item leucograma)
                    if (_isLeucograma)
                    {
                        // Se é leucograma, SEMPRE retorna o resultado da fórmula (não usa valor direto do atributo)
                        var resultado = _contagemGlobal * _valorItemLeuco / 100.0;
                        var valor = FormatarNumero(resultado, formato);
                        // Limpa o valor do item após usar (para próxima fórmula)
                        _valorItemLeuco = 0;
                        return valor;
                    }
                    else
                    {
                        // Se não é leucograma, busca valor direto do atributo
                        return await BuscarValorPadrao(dscCod, atrNum, atrTipo, rclTxt, pacReg, rclTpcod, smkCod, rclDthr, formato);
                    }

                case "N":
                case "O":
                case "P":
                case "Q":
                case "S":
                case "T":
                case "V":
                case "X":
                default:
                    // Padrão: busca o valor diretamente
                    var valorPadrao = await BuscarValorPadrao(dscCod, atrNum, atrTipo, rclTxt, pacReg, rclTpcod, smkCod, rclDthr, formato);

                    // Processa leucograma se necessário (LCT e LCI)
                    if (_isLeucograma && !string.IsNullOrEmpty(valorPadrao) && valorPadrao != "X_X_X")
                    {
                        // Atributo 1 = Contagem global (LCT), demais = Valor do item (LCI)
                        var atrNumInt = atrNum;
                        
                        if (double.TryParse(valorPadrao.Replace(",", "."), NumberStyles.Any,
                            CultureInfo.InvariantCulture, out var valorNum))
                        {
                            // LCT - Contagem global
                            if (atrNumInt == 1)
                            {
                                _contagemGlobal = valorNum;
                            }
                            // LCI - Valor do item
                            else
                            {
                                // Armazena valor do item para usar no próximo campo fórmula
                                _valorItemLeuco = valorNum;
                            }
                        }
                    }

                    return valorPadrao ?? "";
            }
        }

        /// <summary>
        /// Busca valor padrão do atributo
        /// </summary>
        private async Task<string> BuscarValorPadrao(
            int dscCod,
            int atrNum,
            string atrTipo,
            string rclTxt,
            int pacReg,
            string rclTpcod,
            string smkCod,
            DateTime rclDthr,
            string formato)
        {
            var valor = await _rtfService.BuscarResultadoAtributo(dscCod, atrNum, atrTipo, rclTxt, pacReg,
                rclTpcod, smkCod, rclDthr);

            // A lone "@" is treated like an empty result. X_X_X marks the field as unfilled for
            // later removal.
            if (string.IsNullOrEmpty(valor) || valor == "@")
            {
                return "X_X_X";
            }

            // Tenta converter para número e formatar
            if (double.TryParse(valor.Replace(",", "."), NumberStyles.Any,
                CultureInfo.InvariantCulture, out var valorNum))
            {
                return FormatarNumero(valorNum, formato);
            }

            return valor;
        }

        /// <summary>
        /// Busca referência do atributo
        /// </summary>
        private async Task<string> BuscarReferencia(
            int pacReg,
            int dscCod,
            int atrNum,
            string atrUnid,
            string formato,
            string rclTxt)
        {
            using var descritorContext = _descritorContextFactory.CreateDbContext();

            // Busca sexo, nascimento e peso do paciente
            var pac = await descritorContext.Pacs
                .Where(p => p.PacReg == pacReg)
                .Select(p => new { p.PacSexo, p.PacNasc, p.PacPeso })
                .FirstOrDefaultAsync();
            
            // A patient with no row or no sex recorded is treated as "M" when choosing references.
            // Missing weight becomes 0.
            string sexo = pac?.PacSexo ?? "M";
            decimal? pacPeso = pac?.PacPeso;
            double pesoDouble = (double)(pacPeso ?? 0);
            int idaAnos = 0;
            int idaDias = 0;
            
            if (pac?.PacNasc != null)
            {
                var agora = DateTime.Now;
                var nasc = pac.PacNasc.Value;
                // Age uses 365-day years without leap days. For example, 800 days gives 2 years.
                // Within the first year, days counts the total age. After that, days counts from
                // the last birthday and is capped at 365.
                idaAnos = (int)((agora - nasc).TotalDays / 365);
                if (idaAnos == 0)
                {
                    // Se tem menos de 1 ano, idade em dias
                    idaDias = (int)(agora - nasc).TotalDays;
                }
                else
                {
                    // Se tem mais de 1 ano, dias desde o último aniversário
                    var ultimoAniversario = nasc.Date.AddYears(agora.Year - nasc.Year);
                    if (ultimoAniversario > agora)
                    {
                        ultimoAniversario = nasc.Date.AddYears(agora.Year - 1 - nasc.Year);
                    }
                    idaDias = (int)(agora - ultimoAniversario).TotalDays;
                }
                // Limita a 365 dias
                if (idaDias > 365)
                {
                    idaDias = 365;
                }
            }
            
            // Busca metodo do atributo (padrão 1)
            int metCod = 1;
            var atrMetCod = await descritorContext.Atrs
                .Where(a => a.AtrDsc == dscCod && a.AtrNum == atrNum)
                .Select(a => a.AtrMetCod)
                .FirstOrDefaultAsync();
            if (atrMetCod.HasValue)
            {
                metCod = atrMetCod.Value;
            }

            // Idade em dias para buscar referência
            int idadeEmDias = (idaAnos * 365) + idaDias;
            
            string? refTxtExata = null;
            double? refMin = null;
            double? refMax = null;
            
            try
            {
                using var connection = descritorContext.Database.GetDbConnection();
                await connection.OpenAsync();
                
                using var command = connection.CreateCommand();

                // Primeira tentativa: metodo, sexo, idade e peso
                command.CommandText = @"
                    SELECT TOP 1 ref_min, ref_max, ref_txt
                    FROM ref
                    WHERE ref_dsc = @p0
                      AND ref_atr = @p1
                      AND ref_met_cod = @p2
                      AND ref_sexo IN ('A', @p3)
                      AND ((ref_id * 365) + ISNULL(ref_id_dias, 0)) >= @p4
                      AND ISNULL(ref_peso, 0) >= @p5
                    ORDER BY (ref_id * 365) + ISNULL(ref_id_dias, 0), ISNULL(ref_peso, 0)";
                
                var param1 = command.CreateParameter();
                param1.ParameterName = "@p0";
                param1.Value = dscCod;
                command.Parameters.Add(param1);
                
                var param2 = command.CreateParameter();
                param2.ParameterName = "@p1";
                param2.Value = atrNum;
                command.Parameters.Add(param2);
                
                var param3 = command.CreateParameter();
                param3.ParameterName = "@p2";
                param3.Value = metCod;
                command.Parameters.Add(param3);
                
                var param4 = command.CreateParameter();
                param4.ParameterName = "@p3";
                param4.Value = sexo;
                command.Parameters.Add(param4);
                
                var param5 = command.CreateParameter();
                param5.ParameterName = "@p4";
                param5.Value = idadeEmDias;
                command.Parameters.Add(param5);
                
                var param6 = command.CreateParameter();
                param6.ParameterName = "@p5";
                param6.Value = pesoDouble;
                command.Parameters.Add(param6);
                
                using (var reader = await command.ExecuteReaderAsync())
                {
                    if (await reader.ReadAsync())
                    {
                        refMin = reader.IsDBNull(0) ? null : Convert.ToDouble(reader.GetValue(0));
                        refMax = reader.IsDBNull(1) ? null : Convert.ToDouble(reader.GetValue(1));
                        refTxtExata = reader.IsDBNull(2) ? null : reader.GetString(2);
                    }
                    else
                    {
                        await reader.CloseAsync();

                        // Se não encontrou, busca apenas por sexo (sem metodo, idade ou peso)
                        command.Parameters.Clear();
                        command.CommandText = @"
                            SELECT TOP 1 ref_min, ref_max, ref_txt
                            FROM ref
                            WHERE ref_dsc = @p0
                              AND ref_atr = @p1
                              AND ref_sexo IN ('A', @p3)";
                        
                        var paramDsc = command.CreateParameter();
                        paramDsc.ParameterName = "@p0";
                        paramDsc.Value = dscCod;
                        command.Parameters.Add(paramDsc);
                        
                        var paramAtr = command.CreateParameter();
                        paramAtr.ParameterName = "@p1";
                        paramAtr.Value = atrNum;
                        command.Parameters.Add(paramAtr);
                        
                        var paramSexo = command.CreateParameter();
                        paramSexo.ParameterName = "@p3";
                        paramSexo.Value = sexo;
                        command.Parameters.Add(paramSexo);
                        
                        using var reader2 = await command.ExecuteReaderAsync();
                        if (await reader2.ReadAsync())
                        {
                            refMin = reader2.IsDBNull(0) ? null : Convert.ToDouble(reader2.GetValue(0));
                            refMax = reader2.IsDBNull(1) ? null : Convert.ToDouble(reader2.GetValue(1));
                            refTxtExata = reader2.IsDBNull(2) ? null : reader2.GetString(2);
                        }
                    }
                }
            }
            catch
            {
                // Any database error yields an empty reference instead of failing the whole
                // report.
                return "";
            }
            
            // Se encontrou texto de referência, usa ele
            if (!string.IsNullOrWhiteSpace(refTxtExata))
            {
                return refTxtExata;
            }
            
            // Senão usa valores min/max
            if (refMin.HasValue && refMin != 0 && refMax.HasValue && refMax != 0)
            {
                return $"{FormatarNumero(refMin.Value, formato)} a {FormatarNumero(refMax.Value, formato)} {atrUnid}".Trim();
            }
            else if (refMax.HasValue && refMax != 0)
            {
                return $"até {FormatarNumero(refMax.Value, formato)} {atrUnid}".Trim();
            }
            else if (refMin.HasValue && refMin != 0)
            {
                return $"acima de {FormatarNumero(refMin.Value, formato)} {atrUnid}".Trim();
            }
            
            return "";
        }

        /// <summary>
        /// Busca método do atributo
        /// </summary>
        private async Task<string> BuscarMetodo(int dscCod, int atrNum, string rclTxt)
        {
            using var descritorContext = _descritorContextFactory.CreateDbContext();
            var met = await descritorContext.Mets
                .FirstOrDefaultAsync(m => m.MetDscCod == dscCod && m.MetAtrNum == atrNum);

            if (met != null)
            {
                return !string.IsNullOrEmpty(met.MetDescExtendida) ? met.MetDescExtendida : (met.MetDescr ?? "");
            }

            return "";
        }

        /// <summary>
        /// Busca unidade do atributo
        /// </summary>
        private async Task<string> BuscarUnidade(int dscCod, int atrNum, string rclTxt, string atrUnid)
        {
            // Busca método primeiro para obter unidade do método
            using var descritorContext = _descritorContextFactory.CreateDbContext();
            var met = await descritorContext.Mets
                .FirstOrDefaultAsync(m => m.MetDscCod == dscCod && m.MetAtrNum == atrNum);

            if (met != null && !string.IsNullOrEmpty(met.MetUnid))
            {
                return met.MetUnid;
            }

            // Se não encontrou método, usa unidade do atributo
            return atrUnid ?? "";
        }

        /// <summary>
        /// Formata número conforme formato definido
        /// </summary>
        private string FormatarNumero(double valor, string formato)
        {
            if (string.IsNullOrEmpty(formato))
                formato = "###############0";

            try
            {
                var culture = CultureInfo.GetCultureInfo("pt-BR");

                // Conta casas decimais no formato
                int casasDecimais = 0;
                bool zeroAposVirgula = false;
                // The first '.' is taken as the decimal mark, or failing that the first ','.
                // Digits after it count as decimals. For example, "##0.00" gives 2 decimals with
                // zeros kept, while "##0.##" gives up to 2 decimals with trailing zeros trimmed.
                var indexVirgula = formato.IndexOf('.');
                if (indexVirgula < 0)
                    indexVirgula = formato.IndexOf(',');

                if (indexVirgula >= 0)
                {
                    for (int i = indexVirgula + 1; i < formato.Length; i++)
                    {
                        if (formato[i] == '#' || formato[i] == '0')
                        {
                            casasDecimais++;
                            if (formato[i] == '0')
                                zeroAposVirgula = true;
                        }
                    }
                }

                // Verifica se o formato tem separador de milhares
                bool temSeparadorMilhares = formato.Contains(",") && 
                    !(formato.IndexOf(',') == indexVirgula);
                if (!temSeparadorMilhares)
                {
                    temSeparadorMilhares = formato.Contains(".") && 
                        formato.IndexOf('.') < formato.LastIndexOf('#');
                }

                string valorFormatado;
                if (casasDecimais > 0)
                {
                    valorFormatado = valor.ToString($"F{casasDecimais}", culture);
                    // Remove zeros desnecessários se não tiver "0" no formato
                    if (!zeroAposVirgula)
                    {
                        // Output uses pt-BR, so the trimmed decimal mark is ','. For example, 3.50
                        // with "0.##" becomes "3,5", and 3.00 becomes "3".
                        valorFormatado = valorFormatado.TrimEnd('0').TrimEnd(',');
                    }
                }
                else if (temSeparadorMilhares)
                {
                    valorFormatado = valor.ToString("N0", culture);
                }
                else
                {
                    // With no decimals and no thousands separator, the value is rounded to a whole
                    // number, as the formats above round to their decimals: 4.6 becomes 5.
                    valorFormatado = ((long)Math.Round(valor)).ToString(culture);
                }

                return valorFormatado;
            }
            catch
            {
                return valor.ToString();
            }
        }

        /// <summary>
        /// Inicializa histórico de resultados anteriores
        /// </summary>
        private async Task InicializarResultadosAnteriores(int pacReg, string rclTpcod, string smkCod, DateTime rclDthr)
        {
            // The list is loaded once per report. MontarLaudoGen sets it to null, so a second call
            // on the same instance reloads it. A non-null empty list is kept, and every later
            // lookup then returns X_X_X.
            if (_resultadosAnteriores != null) return;

            using var rclContext = _rclContextFactory.CreateDbContext();
            _resultadosAnteriores = await rclContext.Rcls
                .Where(r => r.RclPac == pacReg
                         && r.RclCod == smkCod
                         && r.RclTpcod == rclTpcod
                         && r.RclDthr < rclDthr
                         && (r.RclStat == "L" || r.RclStat == "I" || r.RclStat == "E"))
                .OrderByDescending(r => r.RclDthr)
                .Take(10) // Primeiros 10 resultados anteriores
                .Select(r => new ResultadoAnteriorInfo
                {
                    RclDthr = r.RclDthr,
                    RclTxt = r.RclTxt,
                    RclDtColeta = r.RclDtColeta
                })
                .ToListAsync();

            // Reseta contador quando inicializa novos resultados anteriores
            _contadorCamposRA.Clear();
        }

        /// <summary>
        /// Busca valor do resultado anterior
        /// Suporta vários campos do mesmo atributo (cada um usa o próximo resultado anterior)
        /// </summary>
        private async Task<string> BuscarValorResultadoAnterior(
            string campo,
            int dscCod,
            int atrNum,
            string rclTxt,
            int pacReg,
            string rclTpcod,
            string smkCod,
            DateTime rclDthr,
            string formato)
        {
            try
            {
                await InicializarResultadosAnteriores(pacReg, rclTpcod, smkCod, rclDthr);

                // Remove a letra do tipo do campo (ex: "@123#45W" -> "@123#45")
                var campoBase = campo.Substring(0, campo.Length - 1);
                if (!_contadorCamposRA.ContainsKey(campoBase))
                {
                    _contadorCamposRA[campoBase] = 0;
                }

                var indiceResultadoAnterior = _contadorCamposRA[campoBase];
                // Each W field of the same descriptor and attribute takes the next earlier result.
                // The first occurrence reads the newest one (index 0), the second reads the one
                // before it, and so on up to the 10 loaded.
                _contadorCamposRA[campoBase]++; // Incrementa para o próximo campo do mesmo tipo

                if (_resultadosAnteriores == null || indiceResultadoAnterior >= _resultadosAnteriores.Count)
                {
                    return "X_X_X"; // Se não houver resultado no índice específico
                }

                // Busca resultado anterior no índice específico
                var resultadoAnterior = _resultadosAnteriores[indiceResultadoAnterior];
                var rclTxtAnterior = resultadoAnterior.RclTxt ?? "";

                if (string.IsNullOrEmpty(rclTxtAnterior))
                {
                    return "X_X_X";
                }

                // Extrai valor do atributo do RCL_TXT anterior
                var valor = ExtrairValorDeRclTxt(rclTxtAnterior, dscCod, atrNum);

                if (string.IsNullOrEmpty(valor) || valor == "@")
                {
                    return "X_X_X";
                }

                // Formata o valor
                if (double.TryParse(valor.Replace(",", "."), NumberStyles.Any,
                    CultureInfo.InvariantCulture, out var valorNum))
                {
                    // Divide por 1000
                    valorNum = valorNum / 1000.0;
                    return FormatarNumero(valorNum, formato);
                }

                return valor;
            }
            catch
            {
                return "X_X_X";
            }
        }

        /// <summary>
        /// Busca data do resultado anterior - Suporta vários campos do mesmo atributo
        /// </summary>
        private async Task<string> BuscarDataResultadoAnterior(
            string campo,
            int pacReg,
            string rclTpcod,
            string smkCod,
            DateTime rclDthr)
        {
            try
            {
                await InicializarResultadosAnteriores(pacReg, rclTpcod, smkCod, rclDthr);

                // Remove a letra do tipo do campo (ex: "@123#45Y" -> "@123#45")
                var campoBase = campo.Substring(0, campo.Length - 1);
                int indiceResultadoAnterior = 0;
                if (_contadorCamposRA.ContainsKey(campoBase))
                {
                    indiceResultadoAnterior = _contadorCamposRA[campoBase] - 1; // -1 porque o contador já foi incrementado ao buscar o resultado
                    // The W counter is incremented before its index is used, so the date field
                    // reads counter minus one. This pairs a Y field with the most recent W field
                    // of the same attribute only when the W field is processed first in the
                    // template. With no W field yet, index 0, the newest earlier result, is used.
                    if (indiceResultadoAnterior < 0) indiceResultadoAnterior = 0;
                }

                if (_resultadosAnteriores == null || indiceResultadoAnterior >= _resultadosAnteriores.Count)
                {
                    return "X_X_X";
                }

                var resultadoAnterior = _resultadosAnteriores[indiceResultadoAnterior];
                var dataResultado = resultadoAnterior.RclDtColeta ?? resultadoAnterior.RclDthr;
                return dataResultado.ToString("dd/MM/yyyy HH:mm", CultureInfo.GetCultureInfo("pt-BR"));
            }
            catch
            {
                return "X_X_X";
            }
        }

        /// <summary>
        /// Extrai valor de um campo específico do RCL_TXT anterior
        /// </summary>
        private string ExtrairValorDeRclTxt(string rclTxt, int dscCod, int atrNum)
        {
            if (string.IsNullOrEmpty(rclTxt))
                return "";

            try
            {
                // Formato: @#{dscCod}@{atrNum}% , @#{dscCod}@{atrNum}& ou @#{dscCod}@{atrNum} seguido de letra
                var textoComDivisor = rclTxt + "@"; // Adiciona divisor no final para facilitar busca

                var padraoBusca = $"@#{dscCod}@{atrNum}%";
                var padraoBuscaAmp = $"@#{dscCod}@{atrNum}&";
                
                // Plain IndexOf can match a longer code sharing the prefix. For example, searching
                // "@#12@3%" never matches "@#12@34%", but "@#12@3" without a suffix would, which
                // is why the suffix check follows.
                var inicio = textoComDivisor.IndexOf(padraoBusca);
                var tamanhoPadrao = padraoBusca.Length;

                if (inicio < 0)
                {
                    inicio = textoComDivisor.IndexOf(padraoBuscaAmp);
                    tamanhoPadrao = padraoBuscaAmp.Length;
                }

                // Se não encontrou com % ou &, tenta sem o sufixo
                if (inicio < 0)
                {
                    var padraoBuscaSemSufixo = $"@#{dscCod}@{atrNum}";
                    inicio = textoComDivisor.IndexOf(padraoBuscaSemSufixo);
                    if (inicio >= 0)
                    {
                        // Verifica se próximo caractere é %, & ou letra (tipo do campo)
                        var proximoIndex = inicio + padraoBuscaSemSufixo.Length;
                        if (proximoIndex < textoComDivisor.Length)
                        {
                            var proximoChar = textoComDivisor[proximoIndex];
                            if (proximoChar == '%' || proximoChar == '&' || char.IsLetter(proximoChar))
                            {
                                // If the next character is not a suffix, the length stays that of
                                // the % pattern. This makes the start offset land inside the
                                // matched text rather than right after it.
                                tamanhoPadrao = padraoBuscaSemSufixo.Length + 1; // Inclui o sufixo
                            }
                        }
                    }
                }

                if (inicio < 0)
                    return "";

                // Avança o início para depois do padrão encontrado
                inicio = inicio + tamanhoPadrao;

                // Procura o próximo divisor "@" a partir do início
                var fim = textoComDivisor.IndexOf("@", inicio);
                
                if (fim < 0 || fim <= inicio)
                    return "";

                // Retorna o valor extraído
                return textoComDivisor.Substring(inicio, fim - inicio);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Processa os campos de resultados anteriores no RTF (@DATA_ANT1..10 e @RESULT1..10)
        /// </summary>
        public async Task<string> ProcessarResultadosAnteriores(string rtf, int pacReg, string smkCod, DateTime rclDthr, string formato = "###############0")
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf;

            // Substitui campos @DATA_ANT e @RESULT
            if (!rtf.Contains("@DATA_ANT"))
                return rtf;

            try
            {
                // Busca até 10 resultados anteriores
                using var rclContext = _rclContextFactory.CreateDbContext();
                // Unlike InicializarResultadosAnteriores, this query does not filter by RclTpcod,
                // so earlier results of other exam types with the same code are included here.
                var resultadosAnteriores = await rclContext.Rcls
                    .Where(r => r.RclPac == pacReg
                             && r.RclCod == smkCod
                             && r.RclDthr < rclDthr
                             && (r.RclStat == "L" || r.RclStat == "I" || r.RclStat == "E"))
                    .OrderByDescending(r => r.RclDthr)
                    .Take(10)
                    .Select(r => new
                    {
                        r.RclDthr,
                        r.RclVlrResult,
                        r.RclTxt,
                        r.RclDtColeta
                    })
                    .ToListAsync();

                // Processa cada campo do maior para o menor (@DATA_ANT10, @RESULT10, ..., @DATA_ANT1, @RESULT1)
                var culture = CultureInfo.GetCultureInfo("pt-BR");
                string textoProcessado = rtf;
                
                for (int i = 10; i >= 1; i--)
                {
                    var campoData = $"@DATA_ANT{i}";
                    var campoResult = $"@RESULT{i}";
                    
                    if (i <= resultadosAnteriores.Count)
                    {
                        var resultado = resultadosAnteriores[i - 1];
                        
                        // Substitui campo de data
                        var dataAnterior = resultado.RclDtColeta ?? resultado.RclDthr;
                        var dataStr = dataAnterior.ToString("dd/MM/yyyy", culture);
                        textoProcessado = textoProcessado.Replace(campoData, dataStr);
                        
                        // Substitui campo de resultado
                        var resultadoStr = resultado.RclVlrResult ?? resultado.RclTxt ?? "";
                        textoProcessado = textoProcessado.Replace(campoResult, resultadoStr);
                    }
                    else
                    {
                        // Remove campos não usados
                        var idxData = textoProcessado.IndexOf(campoData);
                        if (idxData >= 0)
                        {
                            // When a numbered field has no earlier result, the optional brace
                            // group around it is removed before the marker itself is erased. This
                            // must happen while idx still points at the marker.
                            var (textoAjustado, _, _) = RtfUtil.TirarChavesOpcional(textoProcessado, idxData);
                            textoProcessado = textoAjustado.Replace(campoData, "");
                        }
                        
                        var idxResult = textoProcessado.IndexOf(campoResult);
                        if (idxResult >= 0)
                        {
                            var (textoAjustado, _, _) = RtfUtil.TirarChavesOpcional(textoProcessado, idxResult);
                            textoProcessado = textoAjustado.Replace(campoResult, "");
                        }
                    }
                }

                // Remove campo @UNID se houver
                textoProcessado = textoProcessado.Replace("@UNID", "");

                return textoProcessado;
            }
            catch
            {
                return rtf;
            }
        }
    }
}
