-- Rows the programs need to start and that no job of theirs creates. Dates are written as EF Core's
-- SQLite provider writes DateTime. No licence key: the cfg licence fields stay empty.

-- The unit (company 1) and its sector 001, which is also the lab partner's entity code.
INSERT INTO emp (emp_cod, emp_raz_soc, emp_nome_fantasia, emp_status, emp_cnv_cod, emp_pensao_emp_cod, emp_utc) VALUES (1, 'CLINICA SMART', 'CLINICA SMART', 'A', 'PAR', 0, '-3');
INSERT INTO psv (PSV_COD, PSV_NOME, PSV_APEL, PSV_TIPO, PSV_CRM, PSV_UF) VALUES (1, 'MEDICO RESPONSAVEL', 'MEDICO', 'M', 1000, 'SP');
-- Provider 0, which the records of a user who is no provider name (rcl_med = 0).
INSERT INTO psv (PSV_COD, PSV_NOME, PSV_APEL, PSV_TIPO) VALUES (0, 'SEM PRESTADOR', 'SEM PRESTADOR', 'M');
INSERT INTO str (STR_COD, STR_NOME, STR_RESP, STR_EMP_COD, STR_CODORG, STR_STATUS, STR_IND_MSTR, STR_PADRAO_PRECO, STR_CML_CNV_COD, STR_PSV_DEF, STR_TIPO_ATENDE)
VALUES ('001', 'RECEPCAO', 1, 1, '001', 'A', 'S', 1, 'PAR', 1, 'T');
INSERT INTO SETORES_CACHE (utc, empCod, strCod, strNome) VALUES (-3, 1, '001', 'RECEPCAO');
INSERT INTO loc (LOC_COD, LOC_NOME, LOC_STR, LOC_STATUS, LOC_DEL_LOGICA) VALUES ('SALA01', 'SALA 01', '001', 'L', 'N');

-- Settings read by the middleware and services.
INSERT INTO cfg (CFG_EMP, CFG_RSOC, CFG_CGC, CFG_CID, CFG_UF, CFG_CONV_PARTICULAR) VALUES ('CLINICA SMART', 'CLINICA SMART', '00000000000191', 'SAO PAULO', 'SP', 'PAR');
INSERT INTO ini (INI_ING_COD, INI_COD, INI_DESCR, INI_VALOR) VALUES ('SMART', 'UNIDADE', 'Setor da unidade', '001');

-- A user (password SMART123, stored as PartogramaDllPB ADMIN SMART123 writes it) in group ADM, which
-- holds the access function every Smart.Api controller asks for.
INSERT INTO grp (GRP_COD, GRP_DESCR, GRP_DEL_LOGICA) VALUES ('ADM', 'ADMINISTRADORES', 'N');
INSERT INTO fnc (FNC_COD, FNC_DESCR, FNC_BLOQ) VALUES ('PEPSMART', 'PEP SMART', 'N');
INSERT INTO acs (ACS_FNC_COD, ACS_GRP_COD, ACS_NIVEL) VALUES ('PEPSMART', 'ADM', '1');
INSERT INTO usr (USR_LOGIN, USR_COD, USR_GRP, USR_NOME, USR_SENHA, USR_NIVEL, USR_STATUS, USR_STR_COD, USR_LOGIN_FAIL_COUNT, USR_ATIVO_SN)
VALUES ('ADMIN', 1, 'ADM', 'ADMINISTRADOR', '.4C66UTV', '9', 'A', '001', 0, 1);
-- The lab partner signs its orders as a user of its own (the items keep it in SMM_REP).
INSERT INTO usr (USR_LOGIN, USR_COD, USR_GRP, USR_NOME, USR_SENHA, USR_NIVEL, USR_STATUS, USR_STR_COD, USR_LOGIN_FAIL_COUNT, USR_ATIVO_SN)
VALUES ('LABAPOIO', 90, 'ADM', 'LABORATORIO PARCEIRO', '', '1', 'A', '001', 0, 1);

-- The lab partner's user for SmartLabApoio's sign-in (password LAB123, kept as the sign-in compares it).
INSERT INTO usi (USI_LOGIN, USI_SENHA, USI_NOME, USI_STATUS, USI_DTHR_REG, USI_ACESSOS, USI_USR_LOGIN)
VALUES ('LABAPOIO', 'LAB123', 'LABORATORIO PARCEIRO', 'A', '2025-01-01 00:00:00', 0, 'ADMIN');

-- A price table, the private-pay agreement that uses it, and the exams and sample it prices.
INSERT INTO tab (tab_cod, tab_nome, tab_del_logica, tab_padrao) VALUES ('TAB', 'TABELA PADRAO', 'N', 'S');
INSERT INTO cnv (CNV_COD, CNV_NOME, CNV_RSOC, CNV_TAB, CNV_TABM, CNV_BASE, CNV_STAT, CNV_TIPO, CNV_EMP_COD, CNV_MFIM_URG_SAB)
VALUES ('PAR', 'PARTICULAR', 'PARTICULAR', 'TAB', 'TAB', 'TAB', 'A', 'P', 1, 0);
INSERT INTO cot (cot_umo_sigla, cot_cnv_cod, cot_dt_inic, cot_dt_final, cot_valor) VALUES ('R$', 'PAR', '2000-01-01 00:00:00', '2099-12-31 00:00:00', 1);
INSERT INTO smk (SMK_TIPO, SMK_COD, SMK_NOME, SMK_ROT, SMK_STR, SMK_SUS_VALOR_SANEST, SMK_EXS_COD, SMK_OSM_HSP) VALUES ('S', 'HEMO', 'HEMOGRAMA', 'HEMOGRAMA', '001', 0, 0, 0);
INSERT INTO smk (SMK_TIPO, SMK_COD, SMK_NOME, SMK_ROT, SMK_STR, SMK_SUS_VALOR_SANEST, SMK_EXS_COD, SMK_OSM_HSP) VALUES ('S', 'GLI', 'GLICOSE', 'GLICOSE', '001', 0, 0, 0);
INSERT INTO pre (pre_tab_cod, pre_smk_tipo, pre_smk_cod, pre_umo_sigla, pre_vlr_p1,
  pre_vl_co_1, pre_vl_co_2, pre_vl_co_3, pre_vl_co_4, pre_vl_co_5, pre_vl_co_6, pre_vl_copartic_1, pre_vl_copartic_2, pre_vl_copartic_3, pre_vl_copartic_4, pre_vl_copartic_5, pre_vl_copartic_6)
VALUES ('TAB', 'S', 'HEMO', 'R$', 25, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO pre (pre_tab_cod, pre_smk_tipo, pre_smk_cod, pre_umo_sigla, pre_vlr_p1,
  pre_vl_co_1, pre_vl_co_2, pre_vl_co_3, pre_vl_co_4, pre_vl_co_5, pre_vl_co_6, pre_vl_copartic_1, pre_vl_copartic_2, pre_vl_copartic_3, pre_vl_copartic_4, pre_vl_copartic_5, pre_vl_copartic_6)
VALUES ('TAB', 'S', 'GLI', 'R$', 15, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO amo (AMO_COD, AMO_COD_EXTERNO) VALUES ('SANGUE', 'SANGUE');
