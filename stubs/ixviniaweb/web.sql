/* The web management system's tables (Ixvinia Web) for its API stand-in: only the columns the
   program's web classes read or write, with a sample beside the program's own tables: company
   M000001, two users, products with taxes, the payment-forms function and invoice 2001 pending. */
SET TERM ^ ;

CREATE TABLE tbCidade (IdCidade INTEGER NOT NULL PRIMARY KEY, Nome VARCHAR(60), IdEstado CHAR(2), CodigoIBGE INTEGER)^
CREATE TABLE tbEstado (IdEstado CHAR(2) NOT NULL PRIMARY KEY)^
CREATE TABLE tbEntidade (
    IdEntidade VARCHAR(10) NOT NULL PRIMARY KEY, NumCNPJ VARCHAR(18), RazaoSocial VARCHAR(60), NomeFantasia VARCHAR(60),
    NumInscricaoEstadual VARCHAR(20), NumInscricaoMunicipal VARCHAR(20), TipoPessoa CHAR(1), TipoIndicadorIE INTEGER,
    Endereco VARCHAR(80), Logradouro VARCHAR(80), Numero VARCHAR(10), Complemento VARCHAR(40), Bairro VARCHAR(40),
    CEP VARCHAR(10), TelefoneRes VARCHAR(20), TelefoneCom1 VARCHAR(20), IdCidade INTEGER, NumSuframa VARCHAR(20))^
CREATE TABLE tbEnderecoEntidade (IdEntidade VARCHAR(10), IdTipoEndereco INTEGER, Endereco VARCHAR(80), Bairro VARCHAR(40),
    Complemento VARCHAR(40), Cep VARCHAR(10), IdCidade INTEGER)^
CREATE TABLE fwUsuario (IdUsuario INTEGER NOT NULL PRIMARY KEY, Nome VARCHAR(60), Apelido VARCHAR(20), IdEmpresa INTEGER)^
CREATE TABLE ftCondPagto (IdCondPagto INTEGER NOT NULL PRIMARY KEY, Descricao VARCHAR(40), QuantParcela INTEGER, FormaPagamentoSAT INTEGER)^
CREATE TABLE tbCEST (IdCEST INTEGER NOT NULL PRIMARY KEY, CEST VARCHAR(10))^
CREATE TABLE prClassificacaoNCM (IdClassificacao INTEGER NOT NULL PRIMARY KEY, CodigoNCM VARCHAR(10), IdCEST INTEGER)^
CREATE TABLE prProduto (IdProduto VARCHAR(20) NOT NULL PRIMARY KEY, IdUnidadeVenda VARCHAR(6), TipoOrigemFiscal INTEGER, NumFabricante VARCHAR(20))^
CREATE TABLE fiEquipamentoCF (Empresa INTEGER, NumSerie VARCHAR(20))^
CREATE TABLE fiCupomFiscal (
    IdNotaFiscal INTEGER NOT NULL PRIMARY KEY, StatusImpCupom INTEGER, NumCupom VARCHAR(20), NumEquipamento VARCHAR(20),
    DataHoraEmissao TIMESTAMP, Modelo VARCHAR(5), Especie VARCHAR(5), ChaveAcesso VARCHAR(50), CampoChave VARCHAR(20), Mensagem VARCHAR(200))^
CREATE TABLE fiNotaFiscal (
    IdNotaFiscal INTEGER NOT NULL PRIMARY KEY, IdEmpresa INTEGER, TipoMovimento INTEGER, TipoNotaCupom INTEGER, IdEntidade VARCHAR(10),
    IdCondPagto INTEGER, IdUsuario INTEGER, ValorFrete NUMERIC(15,2), ValorSeguro NUMERIC(15,2), ValorDespesas NUMERIC(15,2),
    NFeCampoChave VARCHAR(20), NFeChaveAcesso VARCHAR(50), NFEStatusNota INTEGER, Especie VARCHAR(5), Modelo VARCHAR(5),
    NumeroDocumento VARCHAR(20), DataMovimento TIMESTAMP)^
CREATE TABLE fiNotaFiscalObservacao (IdNotaFiscal INTEGER, IdTipoObs INTEGER, Observacao VARCHAR(200))^
CREATE TABLE fiNotaFiscalItem (
    IdNotaFiscalItem INTEGER NOT NULL PRIMARY KEY, IdEmpresa INTEGER, IdNotaFiscal INTEGER, IdProduto VARCHAR(20), Descricao VARCHAR(120),
    IdClassificacao INTEGER, QuantAtendida NUMERIC(15,4), ValorLiquido NUMERIC(15,4), ValorTotal NUMERIC(15,2),
    ValorDescProdutoRateado NUMERIC(15,2), ValorDespesas NUMERIC(15,2))^
CREATE TABLE fiNotaFiscalItemImposto (
    IdNotaFiscalItemImposto INTEGER NOT NULL PRIMARY KEY, IdCFOP VARCHAR(10), AliqImpConsFederal NUMERIC(9,2),
    AliqImpConsEstadual NUMERIC(9,2), AliqImpConsMunicipal NUMERIC(9,2), CstCSOSN VARCHAR(5), CstICMS VARCHAR(5),
    AliqICMS NUMERIC(9,2), PercReducaoBaseICMS NUMERIC(9,2), ValorBaseICMS NUMERIC(15,2), ValorBasePIS NUMERIC(15,2),
    ValorBaseCOFINS NUMERIC(15,2), CstPIS VARCHAR(3), CstCOFINS VARCHAR(3), AliqPIS NUMERIC(9,4), ValorPIS NUMERIC(15,2),
    AliqCOFINS NUMERIC(9,4), ValorCOFINS NUMERIC(15,2), ValorIPI NUMERIC(15,2))^

/* Payment forms of an invoice with their SAT codes. */
CREATE PROCEDURE GetFormasPagamentoNotaFiscal (IdNotaFiscal INTEGER) RETURNS (CodigoFormaPagto INTEGER, Valor NUMERIC(15,2))
AS
BEGIN
  FOR SELECT COALESCE(c.FormaPagamentoSAT, 1), SUM(i.ValorTotal - COALESCE(i.ValorDescProdutoRateado, 0) + COALESCE(i.ValorDespesas, 0))
        FROM fiNotaFiscal n JOIN fiNotaFiscalItem i ON i.IdNotaFiscal = n.IdNotaFiscal
        LEFT JOIN ftCondPagto c ON c.IdCondPagto = n.IdCondPagto
       WHERE n.IdNotaFiscal = :IdNotaFiscal GROUP BY 1
        INTO :CodigoFormaPagto, :Valor
  DO SUSPEND;
END^

SET TERM ; ^

INSERT INTO tbEstado VALUES ('SP');
INSERT INTO tbCidade VALUES (1, 'Ribeirao Preto', 'SP', 3543402);
INSERT INTO tbEntidade (IdEntidade, NumCNPJ, RazaoSocial, NomeFantasia, NumInscricaoEstadual, NumInscricaoMunicipal, TipoPessoa,
    Endereco, Logradouro, Numero, Complemento, Bairro, CEP, TelefoneRes, TelefoneCom1, IdCidade)
  VALUES ('M000001', '11111111111111', 'Empresa Teste', 'Empresa Teste Fantasia', '000052619494', '', 'J',
    'Rua de Testes', 'Rua de Testes', '100', '', 'Centro', '14010000', '(16)-33333333', '(16)-33333333', 1);
INSERT INTO tbEntidade (IdEntidade, NumCNPJ, RazaoSocial, NomeFantasia, NumInscricaoEstadual, TipoPessoa, Endereco, Logradouro,
    Numero, Bairro, CEP, IdCidade)
  VALUES ('C000001', '0', 'Consumidor Final', 'Consumidor', '', 'F', 'Rua A', 'Rua A', '1', 'Centro', '14010000', 1);
INSERT INTO fwUsuario VALUES (1, 'Administrador', 'ADMIN', 1);
INSERT INTO fwUsuario VALUES (2, 'Caixa Um', 'CAIXA1', 1);
INSERT INTO ftCondPagto VALUES (1, 'A Vista', 0, 1);
INSERT INTO tbCEST VALUES (1, '0300700');
INSERT INTO prClassificacaoNCM VALUES (1, '73182200', NULL);
INSERT INTO prClassificacaoNCM VALUES (2, '22021000', 1);
INSERT INTO prProduto VALUES ('6002', 'PC', 0, '');
INSERT INTO prProduto VALUES ('6003', 'UN', 0, 'FAB-77');
INSERT INTO fiEquipamentoCF VALUES (1, '900001');

/* Invoice 2001 (two items, cash), pending. */
INSERT INTO fiNotaFiscal (IdNotaFiscal, IdEmpresa, TipoMovimento, TipoNotaCupom, IdEntidade, IdCondPagto, IdUsuario, ValorFrete,
    ValorSeguro, ValorDespesas, NFEStatusNota, DataMovimento)
  VALUES (2001, 1, 2, 2, 'C000001', 1, 2, 0, 0, 0, 0, CURRENT_TIMESTAMP);
INSERT INTO fiCupomFiscal (IdNotaFiscal, StatusImpCupom, NumEquipamento) VALUES (2001, 0, '900001');
INSERT INTO fiNotaFiscalItem VALUES (1, 1, 2001, '6002', 'Parafuso sextavado', 1, 2, 5.33, 10.66, 0, 0);
INSERT INTO fiNotaFiscalItemImposto VALUES (1, '5102', 13.45, 18.00, 0, '', '00', 18, 0, 10.66, 10.66, 10.66, '01', '01', 0.65, 0.07, 3.00, 0.32, 0);
INSERT INTO fiNotaFiscalItem VALUES (2, 1, 2001, '6003', 'Refrigerante lata', 2, 3, 4.50, 13.50, 0, 0);
INSERT INTO fiNotaFiscalItemImposto VALUES (2, '5405', 13.45, 18.00, 0, '', '60', 0, 0, 0, 0, 0, '04', '04', 0, 0, 0, 0, 0);
COMMIT;
