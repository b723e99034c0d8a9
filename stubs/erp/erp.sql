/* Stand-in for the management system's database ("Ixvinia 2003"), which cannot be had: only the
   tables, columns and procedures the program reads or calls in database mode, and a small sample
   (company M000001, two users, products with taxes, payment forms mapped to SAT codes, a SAT
   equipment and pending invoices). */
SET TERM ^ ;

CREATE TABLE Empresas (Codigo INTEGER NOT NULL PRIMARY KEY, ID VARCHAR(20))^
CREATE TABLE ParamControle (Empresa INTEGER NOT NULL PRIMARY KEY, TipoRegimeTributario INTEGER)^
CREATE TABLE Cidades (Codigo INTEGER NOT NULL PRIMARY KEY, Nome VARCHAR(60), DDD VARCHAR(4),
    CodEstado CHAR(2), CodIBGE INTEGER, CodPais INTEGER)^
CREATE TABLE Estados (CodOrigem CHAR(2), CodDestino CHAR(2), NumInscricaoSub VARCHAR(20))^
CREATE TABLE EstadosEmpresa (Empresa INTEGER, CodDestino CHAR(2), NumInscricaoSub VARCHAR(20))^
CREATE TABLE Entidades (
    Codigo VARCHAR(10) NOT NULL PRIMARY KEY, NumCNPJ NUMERIC(18,0), RazaoSocial VARCHAR(60),
    NomeFantasia VARCHAR(60), NumInscricao VARCHAR(20), NumInscricaoMunicipal VARCHAR(20),
    TipoPessoa CHAR(1), TipoIndicadorIE INTEGER, CodDescricaoProduto INTEGER,
    Endereco VARCHAR(80), Logradouro VARCHAR(80), NumeroEndereco VARCHAR(10), Complemento VARCHAR(40),
    Bairro VARCHAR(40), CEP VARCHAR(10), Telefone1 VARCHAR(20), CodCidade INTEGER,
    EnderecoEntrega VARCHAR(80), BairroEntrega VARCHAR(40), ComplementoEntrega VARCHAR(40), CodCidadeEntrega INTEGER,
    EnderecoCob VARCHAR(80), BairroCob VARCHAR(40), ComplementoCobranca VARCHAR(40), CepCob VARCHAR(10),
    CodCidadeCob INTEGER, NumSuframa VARCHAR(20))^
CREATE TABLE Usuarios (Codigo INTEGER NOT NULL PRIMARY KEY, Empresa INTEGER, Nome VARCHAR(60), Apelido VARCHAR(20))^
CREATE TABLE FormaPagamento (Codigo INTEGER NOT NULL PRIMARY KEY, Nome VARCHAR(40), FormaPagamentoSAT INTEGER)^
CREATE TABLE CondPagto (Codigo INTEGER NOT NULL PRIMARY KEY, Nome VARCHAR(40), CodFormaPagamento INTEGER, FlagAVista INTEGER)^
CREATE TABLE ClassFiscais (Codigo INTEGER NOT NULL PRIMARY KEY, NumClassificacao VARCHAR(20), CEST VARCHAR(10))^
CREATE TABLE Produtos (Codigo VARCHAR(20) NOT NULL PRIMARY KEY, Origem INTEGER, NumFabricante VARCHAR(20), CodProdutoANP NUMERIC(18,0))^
CREATE TABLE EquipamentoECF (Empresa INTEGER, NumSerieECF VARCHAR(20), NumEquipamento INTEGER,
    TipoEquipamento INTEGER, FlagTipoRecebimento INTEGER)^
CREATE TABLE NotasFiscais (
    Empresa INTEGER NOT NULL, TipoControle INTEGER NOT NULL, CodControle VARCHAR(20) NOT NULL,
    Especie VARCHAR(5), Modelo VARCHAR(5), NumCupom VARCHAR(20), CodEntidade VARCHAR(10),
    CodCondPagto INTEGER, CodUsuarioFat INTEGER, NumEquipamentoCF VARCHAR(20), NumCnpj NUMERIC(18,0),
    ValorFrete NUMERIC(15,2), ValorSeguro NUMERIC(15,2), ValorDespesas NUMERIC(15,2),
    StatusImpCupom INTEGER, StatusImpNota INTEGER, StatusTransacao INTEGER, FlagCancelada INTEGER,
    CampoChaveSat VARCHAR(20), ChaveAcessoSat VARCHAR(50), SqlTimestamp VARCHAR(20), DataMovimento TIMESTAMP,
    CONSTRAINT PK_NotasFiscais PRIMARY KEY (Empresa, TipoControle, CodControle))^
CREATE TABLE ObsNotasFiscais (Empresa INTEGER, TipoControle INTEGER, CodControle VARCHAR(20), TipoObs INTEGER, Observacao VARCHAR(200))^
CREATE TABLE Pedidos (Empresa INTEGER, TipoControle INTEGER, CodControle VARCHAR(20), EnderecoEntrega VARCHAR(80),
    BairroEntrega VARCHAR(40), CodCidadeEntrega INTEGER)^
CREATE TABLE Duplicatas (Empresa INTEGER, TipoControle INTEGER, CodControle VARCHAR(20), CodCondPagto INTEGER, ValorDuplicata NUMERIC(15,2))^
CREATE TABLE MovEstoque (
    Empresa INTEGER NOT NULL, NumLancamento INTEGER NOT NULL, TipoControle INTEGER, CodControle VARCHAR(20),
    CodProduto VARCHAR(20), Descricao VARCHAR(120), NumCFOP VARCHAR(10), Unidade VARCHAR(6),
    QuantAtendida NUMERIC(15,4), ValorUnitario NUMERIC(15,4), ValorTotal NUMERIC(15,2), CodClassFiscal INTEGER,
    AliqICM NUMERIC(9,2), ValorBaseICM NUMERIC(15,2), NumCupom VARCHAR(20),
    CONSTRAINT PK_MovEstoque PRIMARY KEY (Empresa, NumLancamento))^
CREATE TABLE MovEstoqueImposto (
    Empresa INTEGER NOT NULL, NumLancamento INTEGER NOT NULL,
    AliqAproxFederal NUMERIC(9,2), AliqAproxEstadual NUMERIC(9,2), AliqAproxMunicipal NUMERIC(9,2),
    ValorDesconto NUMERIC(15,2), ValorSeguro NUMERIC(15,2), ValorDespesas NUMERIC(15,2), ValorIPI NUMERIC(15,2),
    NumCsosn VARCHAR(5), NumCstICM VARCHAR(5), PerReducaoICM NUMERIC(9,2),
    ValorBasePisCofins NUMERIC(15,2), NumCstPISCOFINS VARCHAR(3), AliqPIS NUMERIC(9,4), ValorPIS NUMERIC(15,2),
    AliqCOFINS NUMERIC(9,4), ValorCOFINS NUMERIC(15,2),
    CONSTRAINT PK_MovEstoqueImposto PRIMARY KEY (Empresa, NumLancamento))^

/* Digits of a text, e.g. of a timestamp: selectable, as RequisicaoDAO reads it. */
CREATE PROCEDURE Sonumeros (Texto VARCHAR(100)) RETURNS (Numero VARCHAR(100))
AS
DECLARE i INTEGER = 1;
DECLARE c CHAR(1);
BEGIN
  Numero = '';
  WHILE (i <= CHAR_LENGTH(Texto)) DO
  BEGIN
    c = SUBSTRING(Texto FROM i FOR 1);
    IF (c BETWEEN '0' AND '9') THEN Numero = Numero || c;
    i = i + 1;
  END
  SUSPEND;
END^

/* Called once the SAT issued the coupon: the invoice and its stock movements take the coupon
   number and the SAT serial as their document. */
CREATE PROCEDURE AtualizarCupomFiscal (Empresa INTEGER, TipoControle INTEGER, CodControle VARCHAR(20),
    NumCupom VARCHAR(20), NumSerieSat VARCHAR(20))
AS
BEGIN
  UPDATE NotasFiscais SET NumCupom = :NumCupom, NumEquipamentoCF = :NumSerieSat
   WHERE Empresa = :Empresa AND TipoControle = :TipoControle AND CodControle = :CodControle;
  UPDATE MovEstoque SET NumCupom = :NumCupom
   WHERE Empresa = :Empresa AND TipoControle = :TipoControle AND CodControle = :CodControle;
END^

SET TERM ; ^

INSERT INTO Empresas VALUES (1, 'LOJA1');
INSERT INTO ParamControle VALUES (1, 0);
INSERT INTO Cidades VALUES (1, 'Ribeirao Preto', '16', 'SP', 3543402, 1058);
INSERT INTO Cidades VALUES (2, 'Sertaozinho', '16', 'SP', 3551702, 1058);
INSERT INTO Entidades (Codigo, NumCNPJ, RazaoSocial, NomeFantasia, NumInscricao, NumInscricaoMunicipal, TipoPessoa,
    Endereco, Logradouro, NumeroEndereco, Complemento, Bairro, CEP, Telefone1, CodCidade)
  VALUES ('M000001', 11111111111111, 'Empresa Teste', 'Empresa Teste Fantasia', '000.052.619.494', '', 'J',
    'Rua de Testes', 'Rua de Testes', '100', '', 'Centro', '14010000', '33333333', 1);
INSERT INTO Entidades (Codigo, NumCNPJ, RazaoSocial, NomeFantasia, NumInscricao, TipoPessoa, Endereco, Logradouro,
    NumeroEndereco, Bairro, CEP, Telefone1, CodCidade)
  VALUES ('C000001', 0, 'Consumidor Final', 'Consumidor', '', 'F', 'Rua A', 'Rua A', '1', 'Centro', '14010000', '', 1);
INSERT INTO Entidades (Codigo, NumCNPJ, RazaoSocial, NomeFantasia, NumInscricao, TipoPessoa, Endereco, Logradouro,
    NumeroEndereco, Bairro, CEP, Telefone1, CodCidade)
  VALUES ('C000002', 12345678000195, 'Cliente Empresa Ltda', 'Cliente Empresa', '123456789012', 'J', 'Av. B', 'Av. B',
    '200', 'Jardim', '14160000', '39450000', 2);
INSERT INTO Usuarios VALUES (1, 1, 'Administrador', 'ADMIN');
INSERT INTO Usuarios VALUES (2, 1, 'Caixa Um', 'CAIXA1');
INSERT INTO FormaPagamento VALUES (1, 'Dinheiro', 1);
INSERT INTO FormaPagamento VALUES (2, 'Cartao de Credito', 3);
INSERT INTO CondPagto VALUES (1, 'A Vista', 1, 1);
INSERT INTO CondPagto VALUES (2, 'Cartao 30 dias', 2, 0);
INSERT INTO ClassFiscais VALUES (1, '7318.22.00', '');
INSERT INTO ClassFiscais VALUES (2, '2202.10.00', '0300700');
INSERT INTO Produtos VALUES ('6002', 0, '', 0);
INSERT INTO Produtos VALUES ('6003', 0, 'FAB-77', 0);
INSERT INTO EquipamentoECF VALUES (1, '900001', 1, 2, 1);

/* Invoice 1001 (two items, cash), ready to issue. */
INSERT INTO NotasFiscais (Empresa, TipoControle, CodControle, Especie, CodEntidade, CodCondPagto, CodUsuarioFat,
    NumEquipamentoCF, NumCnpj, ValorFrete, ValorSeguro, ValorDespesas, StatusImpCupom, StatusImpNota, StatusTransacao,
    FlagCancelada, DataMovimento)
  VALUES (1, 2, '1001', 'CF', 'C000001', 1, 2, '900001', 0, 0, 0, 0, 0, 0, 0, 0, CURRENT_TIMESTAMP);
INSERT INTO MovEstoque VALUES (1, 1, 2, '1001', '6002', 'Parafuso sextavado', '5.102', 'PC', 2, 5.33, 10.66, 1, 18, 10.66, NULL);
INSERT INTO MovEstoqueImposto VALUES (1, 1, 13.45, 18.00, 0, 0, 0, 0, 0, '', '000', 0, 10.66, '01', 0.65, 0.07, 3.00, 0.32);
INSERT INTO MovEstoque VALUES (1, 2, 2, '1001', '6003', 'Refrigerante lata', '5.405', 'UN', 3, 4.50, 13.50, 2, 0, 0, NULL);
INSERT INTO MovEstoqueImposto VALUES (1, 2, 13.45, 18.00, 0, 0, 0, 0, 0, '', '060', 0, 0, '04', 0, 0, 0, 0);
INSERT INTO Duplicatas VALUES (1, 2, '1001', 1, 24.16);

/* Invoice 1002 (one item, card, customer with CNPJ), older: issued after 1001, then to be marked
   for cancellation (StatusImpCupom 5) by the ERP user. */
INSERT INTO NotasFiscais (Empresa, TipoControle, CodControle, Especie, CodEntidade, CodCondPagto, CodUsuarioFat,
    NumEquipamentoCF, NumCnpj, ValorFrete, ValorSeguro, ValorDespesas, StatusImpCupom, StatusImpNota, StatusTransacao,
    FlagCancelada, DataMovimento)
  VALUES (1, 2, '1002', 'CF', 'C000002', 2, 1, '900001', 12345678000195, 0, 0, 0, 0, 0, 0, 0, CURRENT_TIMESTAMP - 1);
INSERT INTO MovEstoque VALUES (1, 3, 2, '1002', '6002', 'Parafuso sextavado', '5.102', 'PC', 10, 5.33, 53.30, 1, 18, 53.30, NULL);
INSERT INTO MovEstoqueImposto VALUES (1, 3, 13.45, 18.00, 0, 0, 0, 0, 0, '', '000', 0, 53.30, '01', 0.65, 0.35, 3.00, 1.60);
INSERT INTO Duplicatas VALUES (1, 2, '1002', 2, 53.30);
COMMIT;
