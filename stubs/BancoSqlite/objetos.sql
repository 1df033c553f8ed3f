-- Objects outside the model that the given SQL reads, with the columns it reads; empty, but for the
-- views, which show the rows they are over.

-- The items of the patient's exam orders, and the exam groups (PedidoExameRepository.ConsultasAuxiliares.cs
-- BuscarItemExamesAsync and BuscarClassificacaoRiscoNomeAsync, which end each POST and GET
-- /PedidoExame).
CREATE VIEW va_item_exame AS
SELECT exm.exm_smk_cod AS vai_smk_cod, exs.exs_pex_pac AS vai_pex_pac, exs.exs_pex_dthr AS vai_dthr_solic, NULL AS vai_cla_risco_cod
FROM exs INNER JOIN exm ON exm.exm_cod = exs.exs_exm_cod;
CREATE TABLE gre (gre_cod INTEGER PRIMARY KEY, gre_nome TEXT);
CREATE TABLE cla (cla_cod INTEGER PRIMARY KEY, cla_nome TEXT);
ALTER TABLE smk ADD COLUMN smk_tempo_exec INTEGER;
ALTER TABLE exm ADD COLUMN exm_gre INTEGER;
ALTER TABLE exm ADD COLUMN exm_nome_exame TEXT;
ALTER TABLE exm ADD COLUMN exm_face TEXT;

-- The collectors and those responsible for internal exams (PedidoExameRepository.cs
-- BuscarUsrsParaMsgAutoAsync).
CREATE TABLE usrm (usrm_cod INTEGER PRIMARY KEY, usrm_stat TEXT);
ALTER TABLE exs ADD COLUMN exs_coleta_usrm INTEGER;
ALTER TABLE exs ADD COLUMN exs_usr_resp INTEGER;
ALTER TABLE exs ADD COLUMN exs_str_grp TEXT;
ALTER TABLE usr ADD COLUMN usr_ug TEXT;

-- Outside referrals and the services of outside companies (SmkRepository.cs
-- ListarEncaminhamentosAsync, ListarServicosExternosPorEmpresaAsync,
-- ListarServicosEncaminhamentoPorEmpresaAsync).
CREATE TABLE res0114 (
  enc_le_id INTEGER PRIMARY KEY, enc_le_pac_reg INTEGER, enc_le_psv_cod INTEGER, enc_le_emp_cod INTEGER, enc_le_str_cod TEXT,
  enc_le_enc_num INTEGER, enc_le_usu_nom TEXT, enc_le_usu_reg TEXT, enc_le_usu_tp_reg TEXT, enc_le_usu_ufs_sgl TEXT,
  enc_le_pac_nom TEXT, enc_le_pac_dt_nasc DATETIME, enc_le_pac_sex_cod TEXT, enc_le_convenio TEXT, enc_le_procedimentos TEXT,
  enc_le_ind_origem TEXT, enc_le_hrs_cod TEXT, enc_le_hsp_num INTEGER, enc_le_cns_sol TEXT, enc_le_obs_clinica TEXT,
  enc_le_tap_cod TEXT, enc_le_dt_hr_validade DATETIME, enc_le_status TEXT,
  enc_le_anexo1 TEXT, enc_le_anexo2 TEXT, enc_le_anexo3 TEXT, enc_le_anexo4 TEXT, enc_le_anexo5 TEXT);
CREATE TABLE lis0010 (apt_tpl INTEGER, apt_pac_reg INTEGER, apt_hpt_tpl INTEGER, apt_situacao_interno TEXT);
CREATE TABLE res0110 (emp_cod INTEGER, emp_rescod INTEGER, emp_com_servico TEXT);
CREATE TABLE res0055 (re_cod INTEGER, smk_cod TEXT, smk_rot TEXT, smk_nome TEXT, smk_tipo TEXT);
CREATE VIEW smk_kit AS SELECT smk_cod, smk_rot, smk_nome, smk_tipo, smk_status FROM smk;
CREATE TABLE res0058 (mol_foi_cod TEXT, mol_status TEXT, smk_cod TEXT, smk_rot TEXT, smk_nome TEXT, smk_tipo TEXT);

-- Active ingredients, their dose adjustments and diagnosis restrictions, checked when a drug is
-- prescribed (PrescricaoRepository.ValidacoesEGravacao.cs ObterRestricoesPorPatAsync, BuscarLimitesDvdAsync,
-- BuscarPatCidRestricaoAsync), and the drug's active ingredient.
CREATE TABLE apat (
  pat_cod TEXT PRIMARY KEY, pat_des TEXT, pat_res TEXT, pat_res_pct TEXT, pat_res_med TEXT, pat_alerta TEXT, pat_silencio TEXT,
  pat_system_diagnostico TEXT, pat_did REAL);
CREATE TABLE aajus (aajus_cod INTEGER PRIMARY KEY, aajus_apat TEXT, aajus_atc TEXT, aajus_pac_prev TEXT, aajus_exce TEXT);
CREATE TABLE aapm (aapm_cod INTEGER PRIMARY KEY, apm_dthr_fechamento DATETIME);
CREATE TABLE apcid (apcid_pat TEXT, apcid_cid TEXT, apcid_rest_sexo TEXT, apcid_enf TEXT, apcid_apes_cod INTEGER);
CREATE TABLE apes (apes_cod INTEGER PRIMARY KEY);
ALTER TABLE bul ADD COLUMN bul_apat TEXT;

-- What an exam order reads when it creates its service order (CONSULT/PEX_GERAOS 'S'):
-- the exam's queue by specialty, variants and increments by observation, the sample by
-- observation, the service's category and the patient's protocols (PedidoExameRepository.ConsultasAuxiliares.cs
-- BuscarExmEPsvFilaAsync, BuscarFilaPsvDistintosNaoGeraOsAsync, BuscarVarianteNaoComplAsync,
-- BuscarVarianteComplAsync, ExisteIncrementoAsync,
-- BuscarIncrementoPorQtAsync, BuscarCtfCategPorSmkAsync, BuscarAmoCodPorSmkEObsAsync,
-- ExisteProtocoloAtivoAsync).
ALTER TABLE esp ADD COLUMN esp_exm INTEGER;
CREATE TABLE agt (agt_seq INTEGER PRIMARY KEY, agt_esp_cod INTEGER, agt_def_espec TEXT);
CREATE TABLE eat (eat_agt_seq INTEGER, eat_fila_psv INTEGER, eat_per_ini DATETIME, eat_per_fim DATETIME);
ALTER TABLE exs ADD COLUMN exs_svc_cod INTEGER;
ALTER TABLE exs ADD COLUMN exs_fila_psv INTEGER;
ALTER TABLE exm_var ADD COLUMN exm_cod INTEGER;
ALTER TABLE exm_var ADD COLUMN exm_seq INTEGER;
ALTER TABLE exm_var ADD COLUMN exm_pai_tipo TEXT;
ALTER TABLE exm_var ADD COLUMN exm_variante_compl TEXT;
ALTER TABLE exm_var ADD COLUMN exm_var_fmt TEXT;
ALTER TABLE exm_var ADD COLUMN exm_var_um TEXT;
ALTER TABLE exm_var ADD COLUMN exm_var_help TEXT;
ALTER TABLE exm_var ADD COLUMN exm_var_ordem INTEGER;
ALTER TABLE exm_inc ADD COLUMN exm_cod INTEGER;
ALTER TABLE exm_inc ADD COLUMN exm_inc_qt_ini INTEGER;
ALTER TABLE exm_inc ADD COLUMN exm_inc_qt_fim INTEGER;
ALTER TABLE exm_inc ADD COLUMN exm_inc_qt_dthr DATETIME;
ALTER TABLE exm_inc ADD COLUMN exm_inc_dthr DATETIME;
ALTER TABLE smk ADD COLUMN smk_ctf_categ TEXT;
CREATE TABLE amo_prontuario (amo_cod TEXT, amo_dest_naveg TEXT);
CREATE TABLE tap_pac (tap_pac_reg INTEGER, tap_cod TEXT, tap_status TEXT, tap_hsp_num INTEGER, tap_atend TEXT);
