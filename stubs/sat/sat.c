/* Stand-in for the SAT fiscal device (the vendor DLLs Tanca_SAT, Gertec_GERSAT, Bematech_SAT and
   HomologacaoSefazSP_SAT cannot run here). It exports the 14 functions the Comunicador classes
   import and answers in the SAT's pipe layout from what it is given: a sale becomes a CF-e built
   from the sale XML, a cancellation a CFeCanc of the last sale. Its state (activation code, block,
   coupon counter, last sale) is kept in sat_estado.txt in the working directory, its log in
   sat_log.txt. Replies are ASCII and stay valid until the next call of the same function. */
#include <locale.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define SERIE "900001"
#define MAXR 262144

static struct {
    char codigo[64];
    int bloqueado;
    int ncfe;
    char ultimaChave[80];
    char ultimoTotal[32];
    char ultimoCnpjDest[32];
} est;

static void registra(const char *fmt, const char *a, int b)
{
    FILE *f = fopen("sat_log.txt", "a");
    if (!f) return;
    time_t t = time(NULL);
    char quando[32];
    strftime(quando, sizeof quando, "%Y-%m-%d %H:%M:%S", localtime(&t));
    fprintf(f, "%s ", quando);
    fprintf(f, fmt, a, b);
    fputc('\n', f);
    fclose(f);
}

/* Read again on each call: the state belongs to the working directory, not to the process. */
static void carrega(void)
{
    memset(&est, 0, sizeof est);
    strcpy(est.codigo, "12345678");
    FILE *f = fopen("sat_estado.txt", "r");
    if (!f) return;
    char linha[128];
    while (fgets(linha, sizeof linha, f)) {
        linha[strcspn(linha, "\r\n")] = 0;
        char *v = strchr(linha, '=');
        if (!v) continue;
        *v++ = 0;
        if (!strcmp(linha, "codigo")) snprintf(est.codigo, sizeof est.codigo, "%s", v);
        else if (!strcmp(linha, "bloqueado")) est.bloqueado = atoi(v);
        else if (!strcmp(linha, "ncfe")) est.ncfe = atoi(v);
        else if (!strcmp(linha, "chave")) snprintf(est.ultimaChave, sizeof est.ultimaChave, "%s", v);
        else if (!strcmp(linha, "total")) snprintf(est.ultimoTotal, sizeof est.ultimoTotal, "%s", v);
        else if (!strcmp(linha, "dest")) snprintf(est.ultimoCnpjDest, sizeof est.ultimoCnpjDest, "%s", v);
    }
    fclose(f);
}

static void grava(void)
{
    FILE *f = fopen("sat_estado.txt", "w");
    if (!f) return;
    fprintf(f, "codigo=%s\nbloqueado=%d\nncfe=%d\nchave=%s\ntotal=%s\ndest=%s\n", est.codigo, est.bloqueado,
            est.ncfe, est.ultimaChave, est.ultimoTotal, est.ultimoCnpjDest);
    fclose(f);
}

static int codigoOk(const char *codigo)
{
    carrega();
    return codigo && !strcmp(codigo, est.codigo);
}

/* Text of the first <nome>...</nome> (or of <nome .../>: empty) between ini and fim; NULL if absent. */
static const char *tag(const char *ini, const char *fim, const char *nome, char *out, size_t tam)
{
    char abre[64], fecha[64];
    snprintf(abre, sizeof abre, "<%s", nome);
    snprintf(fecha, sizeof fecha, "</%s>", nome);
    size_t n = strlen(abre);
    for (const char *p = ini; p && (p = strstr(p, abre)) && (!fim || p < fim); p += n) {
        char c = p[n];
        if (c != '>' && c != ' ' && c != '/') continue;
        const char *g = strchr(p, '>');
        if (!g) return NULL;
        if (g[-1] == '/') { if (out) out[0] = 0; return g + 1; }
        const char *e = strstr(g, fecha);
        if (!e || (fim && e > fim)) return NULL;
        if (out) {
            size_t l = (size_t)(e - g - 1) < tam - 1 ? (size_t)(e - g - 1) : tam - 1;
            memcpy(out, g + 1, l);
            out[l] = 0;
        }
        return e + strlen(fecha);
    }
    return NULL;
}

static double num(const char *ini, const char *fim, const char *nome)
{
    char v[64];
    return tag(ini, fim, nome, v, sizeof v) ? atof(v) : 0;
}

static double arred(double v) { return (v < 0 ? -1 : 1) * (long long)((v < 0 ? -v : v) * 100 + 0.5) / 100.0; }

static void base64(const char *in, char *out)
{
    static const char t[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    size_t n = strlen(in), i, o = 0;
    for (i = 0; i + 2 < n; i += 3) {
        unsigned v = (unsigned char)in[i] << 16 | (unsigned char)in[i + 1] << 8 | (unsigned char)in[i + 2];
        out[o++] = t[v >> 18]; out[o++] = t[v >> 12 & 63]; out[o++] = t[v >> 6 & 63]; out[o++] = t[v & 63];
    }
    if (i < n) {
        unsigned v = (unsigned char)in[i] << 16 | (i + 1 < n ? (unsigned char)in[i + 1] << 8 : 0);
        out[o++] = t[v >> 18]; out[o++] = t[v >> 12 & 63];
        out[o++] = i + 1 < n ? t[v >> 6 & 63] : '=';
        out[o++] = '=';
    }
    out[o] = 0;
}

/* 44-digit access key: cUF, yymm, CNPJ, model 59, SAT serial, nCFe, cNF and a mod-11 check digit. */
static void chave(const char *cnpj, int ncfe, int cnf, char *out)
{
    char d[64];
    time_t t = time(NULL);
    struct tm *tm = localtime(&t);
    snprintf(d, sizeof d, "35%02d%02d%014lld59%09d%06d%06d", tm->tm_year % 100, tm->tm_mon + 1,
             atoll(cnpj), atoi(SERIE), ncfe, cnf);
    int soma = 0, peso = 2;
    for (int i = 42; i >= 0; i--) { soma += (d[i] - '0') * peso; peso = peso == 9 ? 2 : peso + 1; }
    int dv = 11 - soma % 11;
    snprintf(out, 64, "%.43s%d", d, dv >= 10 ? 0 : dv);
}

static char *ap(char *p, const char *fmt, ...) __attribute__((format(printf, 2, 3)));
#include <stdarg.h>
static char *ap(char *p, const char *fmt, ...)
{
    va_list a;
    va_start(a, fmt);
    p += vsprintf(p, fmt, a);
    va_end(a);
    return p;
}

/* Header shared by the sale and cancellation CF-e. */
static char *ide(char *p, const char *id, const char *extraAttr, const char *dadosVenda, int ncfe, int cnf, const char *dEmi, const char *hEmi)
{
    char cnpj[32] = "", sign[400] = "", caixa[8] = "001";
    const char *ideFim = strstr(dadosVenda, "</ide>");
    tag(dadosVenda, ideFim, "CNPJ", cnpj, sizeof cnpj);
    tag(dadosVenda, ideFim, "signAC", sign, sizeof sign);
    tag(dadosVenda, ideFim, "numeroCaixa", caixa, sizeof caixa);
    p = ap(p, "<infCFe Id=\"CFe%s\"%s versao=\"0.08\" versaoDadosEnt=\"0.08\" versaoSB=\"010000\"><ide><cUF>35</cUF><cNF>%06d</cNF>"
           "<mod>59</mod><nserieSAT>%s</nserieSAT><nCFe>%06d</nCFe><dEmi>%s</dEmi><hEmi>%s</hEmi><cDV>%c</cDV><tpAmb>2</tpAmb>"
           "<CNPJ>%s</CNPJ><signAC>%s</signAC><assinaturaQRCODE>%s</assinaturaQRCODE><numeroCaixa>%s</numeroCaixa></ide>",
           id, extraAttr, cnf, SERIE, ncfe, dEmi, hEmi, id[43], cnpj, sign, id, caixa);
    return p;
}

static char resposta[14][MAXR * 2 + 4096];
static char cfe[MAXR], b64[MAXR * 2];

static void agora(char *dEmi, char *hEmi, char *ts)
{
    time_t t = time(NULL);
    struct tm *tm = localtime(&t);
    strftime(dEmi, 16, "%Y%m%d", tm);
    strftime(hEmi, 16, "%H%M%S", tm);
    strftime(ts, 32, "%Y%m%d%H%M%S", tm);
}

/* Builds the sale CF-e; returns 0 when the sale has no item. */
static int montaVenda(const char *dadosVenda, char *chaveOut, char *totalOut, char *destOut)
{
    const char *ini = strstr(dadosVenda, "<infCFe");
    if (!ini || !strstr(ini, "<det")) return 0;
    char dEmi[16], hEmi[16], ts[32], cnpjEmit[32] = "", ie[32] = "", im[32] = "", regime[4] = "", dest[600] = "";
    const char *emit = strstr(dadosVenda, "<emit>"), *emitFim = strstr(dadosVenda, "</emit>");
    tag(emit, emitFim, "CNPJ", cnpjEmit, sizeof cnpjEmit);
    tag(emit, emitFim, "IE", ie, sizeof ie);
    tag(emit, emitFim, "IM", im, sizeof im);
    agora(dEmi, hEmi, ts);
    int ncfe = ++est.ncfe, cnf = (int)(time(NULL) % 1000000);
    char id[64];
    chave(cnpjEmit, ncfe, cnf, id);

    char *p = ap(cfe, "<CFe>");
    p = ide(p, id, "", dadosVenda, ncfe, cnf, dEmi, hEmi);
    snprintf(regime, sizeof regime, "%s", strstr(dadosVenda, "<CSOSN>") ? "1" : "3");
    p = ap(p, "<emit><CNPJ>%s</CNPJ><xNome>EMITENTE %s</xNome><IE>%s</IE>%s%s%s<cRegTrib>%s</cRegTrib><indRatISSQN>N</indRatISSQN></emit>",
           cnpjEmit, cnpjEmit, ie, *im ? "<IM>" : "", im, *im ? "</IM>" : "", regime);
    tag(dadosVenda, NULL, "dest", dest, sizeof dest);
    p = ap(p, "<dest>%s</dest>", dest);
    destOut[0] = 0;
    if (!tag(dest, NULL, "CNPJ", destOut, 32)) tag(dest, NULL, "CPF", destOut, 32);
    const char *ent = strstr(dadosVenda, "<entrega>");
    if (ent) { const char *f = strstr(ent, "</entrega>"); if (f) { p = ap(p, "%.*s", (int)(f + 10 - ent), ent); } }

    double tProd = 0, tDesc = 0, tOutro = 0, tItens = 0, tIcms = 0, tPis = 0, tCofins = 0, t12741 = 0;
    int n = 0;
    for (const char *d = strstr(ini, "<det "); d; d = strstr(d + 1, "<det ")) {
        const char *dFim = strstr(d, "</det>");
        if (!dFim) break;
        const char *prod = strstr(d, "<prod>"), *prodFim = strstr(d, "</prod>");
        const char *imp = strstr(d, "<imposto>"), *impFim = strstr(d, "</imposto>");
        char v[400];
        double q = num(prod, prodFim, "qCom"), vu = num(prod, prodFim, "vUnCom");
        double desc = num(prod, prodFim, "vDesc"), outro = num(prod, prodFim, "vOutro");
        double vProd = arred(q * vu), vItem = arred(vProd - desc + outro);
        tProd += vProd; tDesc += desc; tOutro += outro; tItens += vItem;
        p = ap(p, "<det nItem=\"%d\"><prod>", ++n);
        const char *campos[] = { "cProd", "cEAN", "xProd", "NCM", "CFOP", "uCom" };
        for (int i = 0; i < 6; i++)
            if (tag(prod, prodFim, campos[i], v, sizeof v)) p = ap(p, "<%s>%s</%s>", campos[i], v, campos[i]);
        p = ap(p, "<qCom>%.4f</qCom><vUnCom>%.2f</vUnCom><vProd>%.2f</vProd>", q, vu, vProd);
        if (tag(prod, prodFim, "indRegra", v, sizeof v)) p = ap(p, "<indRegra>%s</indRegra>", v);
        if (desc > 0) p = ap(p, "<vDesc>%.2f</vDesc>", desc);
        if (outro > 0) p = ap(p, "<vOutro>%.2f</vOutro>", outro);
        p = ap(p, "<vItem>%.2f</vItem>", vItem);
        const char *obs = strstr(prod, "<obsFiscoDet");
        if (obs && obs < prodFim) p = ap(p, "%.*s", (int)(prodFim - obs), obs);
        p = ap(p, "</prod><imposto>");
        double aprox = num(imp, impFim, "vItem12741");
        t12741 += arred(vItem * aprox / 100);
        if (aprox > 0) p = ap(p, "<vItem12741>%.2f</vItem12741>", aprox);
        const char *icms = strstr(imp, "<ICMS>"), *icmsFim = strstr(imp, "</ICMS>");
        if (icms && icmsFim < impFim) {
            double pIcms = num(icms, icmsFim, "pICMS"), vIcms = arred(vItem * pIcms / 100);
            if (pIcms > 0) {
                tIcms += vIcms;
                const char *pi = strstr(icms, "</pICMS>");
                p = ap(p, "%.*s<vICMS>%.2f</vICMS>%.*s", (int)(pi + 8 - icms), icms, vIcms, (int)(icmsFim + 7 - (pi + 8)), pi + 8);
            } else p = ap(p, "%.*s", (int)(icmsFim + 7 - icms), icms);
        }
        const char *trib[] = { "PIS", "COFINS" };
        for (int i = 0; i < 2; i++) {
            char a[16], f[16], al[16];
            snprintf(a, sizeof a, "<%s>", trib[i]); snprintf(f, sizeof f, "</%s>", trib[i]); snprintf(al, sizeof al, "p%s", trib[i]);
            const char *t = strstr(imp, a), *tf = strstr(imp, f);
            if (!t || !tf || tf > impFim) continue;
            double aliq = num(t, tf, al), base = num(t, tf, "vBC"), val = arred(base * aliq);
            char fechaAl[24];
            snprintf(fechaAl, sizeof fechaAl, "</%s>", al);
            const char *pa = strstr(t, fechaAl);
            if (pa && pa < tf) {
                (i ? (tCofins += val) : (tPis += val));
                p = ap(p, "%.*s<v%s>%.2f</v%s>%.*s", (int)(pa + strlen(fechaAl) - t), t, trib[i], val, trib[i],
                       (int)(tf + strlen(f) - (pa + strlen(fechaAl))), pa + strlen(fechaAl));
            } else p = ap(p, "%.*s", (int)(tf + strlen(f) - t), t);
        }
        p = ap(p, "</imposto></det>");
        d = dFim;
    }
    if (n == 0) { est.ncfe--; return 0; }
    const char *tot = strstr(dadosVenda, "<total");
    double acres = tot ? num(tot, NULL, "vAcresSubtot") : 0;
    double vCFe = arred(tItens + acres);
    p = ap(p, "<total><ICMSTot><vICMS>%.2f</vICMS><vProd>%.2f</vProd><vDesc>%.2f</vDesc><vPIS>%.2f</vPIS><vCOFINS>%.2f</vCOFINS>"
           "<vPISST>0.00</vPISST><vCOFINSST>0.00</vCOFINSST><vOutro>%.2f</vOutro></ICMSTot><vCFe>%.2f</vCFe><vCFeLei12741>%.2f</vCFeLei12741>",
           tIcms, tProd, tDesc, tPis, tCofins, tOutro, vCFe, t12741);
    if (acres > 0) p = ap(p, "<DescAcrEntr><vAcresSubtot>%.2f</vAcresSubtot></DescAcrEntr>", acres);
    p = ap(p, "</total><pgto>");
    double pago = 0;
    const char *pg = strstr(dadosVenda, "<pgto>"), *pgFim = strstr(dadosVenda, "</pgto>");
    for (const char *m = pg; m && (m = strstr(m, "<MP>")) && m < pgFim; m++) {
        char cmp[8] = "";
        tag(m, NULL, "cMP", cmp, sizeof cmp);
        double v = num(m, NULL, "vMP");
        pago += v;
        p = ap(p, "<MP><cMP>%s</cMP><vMP>%.2f</vMP></MP>", cmp, v);
    }
    p = ap(p, "<vTroco>%.2f</vTroco></pgto>", pago > vCFe ? arred(pago - vCFe) : 0);
    char inf[2000] = "";
    if (tag(dadosVenda, NULL, "infCpl", inf, sizeof inf)) p = ap(p, "<infAdic><infCpl>%s</infCpl></infAdic>", inf);
    ap(p, "</infCFe></CFe>");
    strcpy(chaveOut, id);
    snprintf(totalOut, 32, "%.2f", vCFe);
    return 1;
}

#define SESSAO_FMT "%06d|"

char *ConsultarSAT(int sessao)
{
    registra("ConsultarSAT%s %d", "", sessao);
    sprintf(resposta[0], SESSAO_FMT "08000|SAT em operacao|||", sessao);
    return resposta[0];
}

char *ConsultarStatusOperacional(int sessao, const char *codigo)
{
    registra("ConsultarStatusOperacional%s %d", "", sessao);
    if (!codigoOk(codigo)) sprintf(resposta[1], SESSAO_FMT "10001|Codigo de ativacao invalido|||", sessao);
    else sprintf(resposta[1], SESSAO_FMT "10000|Resposta com Sucesso|0000|%s|" SERIE "|DHCP|||", sessao,
                 est.bloqueado ? "BLOQUEADO" : "DESBLOQUEADO");
    return resposta[1];
}

char *EnviarDadosVenda(int sessao, const char *codigo, const char *dadosVenda)
{
    char id[64], total[32], dest[32], dEmi[16], hEmi[16], ts[32];
    registra("EnviarDadosVenda%s %d", "", sessao);
    if (!codigoOk(codigo)) { sprintf(resposta[2], SESSAO_FMT "06001|1999|Codigo de ativacao invalido|1999|Rejeitado|", sessao); return resposta[2]; }
    if (est.bloqueado) { sprintf(resposta[2], SESSAO_FMT "06006|1999|SAT bloqueado pelo contribuinte|1999|Rejeitado|", sessao); return resposta[2]; }
    /* Numbers are read and written with a point whatever the process locale is (Mono sets LANG's). */
    static locale_t numerosC;
    if (!numerosC) numerosC = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    locale_t antes = uselocale(numerosC);
    int montou = montaVenda(dadosVenda ? dadosVenda : "", id, total, dest);
    uselocale(antes);
    if (!montou) {
        sprintf(resposta[2], SESSAO_FMT "06010|1999|Erro de validacao do conteudo: CF-e sem itens|1999|Rejeitado|", sessao);
        return resposta[2];
    }
    snprintf(est.ultimaChave, sizeof est.ultimaChave, "CFe%s", id);
    snprintf(est.ultimoTotal, sizeof est.ultimoTotal, "%s", total);
    snprintf(est.ultimoCnpjDest, sizeof est.ultimoCnpjDest, "%s", dest);
    grava();
    agora(dEmi, hEmi, ts);
    base64(cfe, b64);
    snprintf(resposta[2], sizeof resposta[2], SESSAO_FMT "06000|0000|Emitido com sucesso + conteudo notas.|0000|Autorizado|%s|%s|CFe%s|%s|%s|%s|",
             sessao, b64, ts, id, total, dest, id);
    return resposta[2];
}

char *CancelarUltimaVenda(int sessao, const char *codigo, const char *chaveCanc, const char *dadosCancelamento)
{
    char dEmi[16], hEmi[16], ts[32], id[64], cnpj[32] = "";
    registra("CancelarUltimaVenda %s %d", chaveCanc ? chaveCanc : "", sessao);
    if (!codigoOk(codigo)) { sprintf(resposta[3], SESSAO_FMT "07001|1999|Codigo de ativacao invalido|1999|Rejeitado|", sessao); return resposta[3]; }
    if (!chaveCanc || !*est.ultimaChave || strcmp(chaveCanc, est.ultimaChave)) {
        sprintf(resposta[3], SESSAO_FMT "07002|1999|Cupom invalido: nao e o ultimo CF-e emitido|1999|Rejeitado|", sessao);
        return resposta[3];
    }
    const char *d = dadosCancelamento ? dadosCancelamento : "";
    agora(dEmi, hEmi, ts);
    int ncfe = ++est.ncfe, cnf = (int)(time(NULL) % 1000000);
    memcpy(cnpj, est.ultimaChave + 9, 14);
    chave(cnpj, ncfe, cnf, id);
    char attr[80];
    snprintf(attr, sizeof attr, " chCanc=\"%s\"", est.ultimaChave);
    char *p = ap(cfe, "<CFeCanc>");
    p = ide(p, id, attr, d, ncfe, cnf, dEmi, hEmi);
    p = ap(p, "<emit><CNPJ>%s</CNPJ><xNome>EMITENTE %s</xNome><indRatISSQN>N</indRatISSQN></emit><dest>%s%s%s</dest>"
           "<total><vCFe>%s</vCFe></total></infCFe></CFeCanc>", cnpj, cnpj,
           *est.ultimoCnpjDest ? "<CPF>" : "", est.ultimoCnpjDest, *est.ultimoCnpjDest ? "</CPF>" : "", est.ultimoTotal);
    char total[32];
    snprintf(total, sizeof total, "%s", est.ultimoTotal);
    est.ultimaChave[0] = 0;
    grava();
    base64(cfe, b64);
    snprintf(resposta[3], sizeof resposta[3], SESSAO_FMT "07000|0000|Cupom cancelado com sucesso + conteudo CF-eCanc.|0000|Autorizado|%s|%s|CFe%s|%s||%s|",
             sessao, b64, ts, id, total, id);
    return resposta[3];
}

/* Operations answered as sessao|code|message|SEFAZ code|SEFAZ message|. */
static char *simples(int i, int sessao, int codigo, const char *msg)
{
    sprintf(resposta[i], SESSAO_FMT "%05d|%s|0000||", sessao, codigo, msg);
    return resposta[i];
}

char *ConfigurarInterfaceDeRede(int sessao, const char *codigo, const char *dados)
{
    registra("ConfigurarInterfaceDeRede %s %d", dados ? dados : "", sessao);
    if (!codigoOk(codigo)) return simples(4, sessao, 12001, "Codigo de ativacao invalido");
    char tipo[32] = "";
    if (!dados || !strstr(dados, "<config>") || !tag(dados, NULL, "tipoLan", tipo, sizeof tipo) || !*tipo)
        return simples(4, sessao, 12002, "Falha na configuracao: dados de rede invalidos");
    if (strcmp(tipo, "DHCP")) {
        char ip[32] = "";
        if (!tag(dados, NULL, "lanIP", ip, sizeof ip) || !*ip) return simples(4, sessao, 12002, "Falha na configuracao: IP fixo sem endereco");
    }
    return simples(4, sessao, 12000, "Rede Configurada");
}

char *AtivarSAT(int sessao, int subComando, const char *codigo, const char *cnpj, int cUF)
{
    registra("AtivarSAT %s %d", cnpj ? cnpj : "", sessao);
    if (!codigoOk(codigo)) return simples(5, sessao, 4001, "Codigo de ativacao invalido");
    if (!cnpj || strlen(cnpj) != 14 || cUF <= 0) return simples(5, sessao, 4007, "Erro na ativacao: dados invalidos");
    return simples(5, sessao, 4000, "Ativado corretamente");
}

char *AssociarAssinatura(int sessao, const char *codigo, const char *cnpjs, const char *assinatura)
{
    registra("AssociarAssinatura %s %d", cnpjs ? cnpjs : "", sessao);
    if (!codigoOk(codigo)) return simples(6, sessao, 13001, "Codigo de ativacao invalido");
    if (!cnpjs || strlen(cnpjs) != 28 || !assinatura || !*assinatura) return simples(6, sessao, 13002, "Erro na vinculacao do AC");
    return simples(6, sessao, 13000, "Assinatura do AC Registrada");
}

char *ConsultarNumeroSessao(int sessao, const char *codigo, int consultada)
{
    registra("ConsultarNumeroSessao%s %d", "", consultada);
    if (!codigoOk(codigo)) return simples(7, sessao, 11001, "Codigo de ativacao invalido");
    return simples(7, sessao, 11000, "Sessao consultada");
}

char *BloquearSAT(int sessao, const char *codigo)
{
    registra("BloquearSAT%s %d", "", sessao);
    if (!codigoOk(codigo)) return simples(8, sessao, 16001, "Codigo de ativacao invalido");
    est.bloqueado = 1;
    grava();
    return simples(8, sessao, 16000, "Equipamento SAT bloqueado com sucesso");
}

char *DesbloquearSAT(int sessao, const char *codigo)
{
    registra("DesbloquearSAT%s %d", "", sessao);
    if (!codigoOk(codigo)) return simples(9, sessao, 17001, "Codigo de ativacao invalido");
    est.bloqueado = 0;
    grava();
    return simples(9, sessao, 17000, "Equipamento SAT desbloqueado com sucesso");
}

char *AtualizarSoftwareSAT(int sessao, const char *codigo)
{
    registra("AtualizarSoftwareSAT%s %d", "", sessao);
    if (!codigoOk(codigo)) return simples(10, sessao, 14001, "Codigo de ativacao invalido");
    return simples(10, sessao, 14000, "Software atualizado com sucesso");
}

char *ExtrairLogs(int sessao, const char *codigo)
{
    registra("ExtrairLogs%s %d", "", sessao);
    if (!codigoOk(codigo)) return simples(11, sessao, 15001, "Codigo de ativacao invalido");
    FILE *f = fopen("sat_log.txt", "r");
    size_t n = f ? fread(cfe, 1, MAXR / 2 - 1, f) : 0;
    if (f) fclose(f);
    cfe[n] = 0;
    base64(cfe, b64);
    snprintf(resposta[11], sizeof resposta[11], SESSAO_FMT "15000|Transferencia completa|0000||%s|", sessao, b64);
    return resposta[11];
}

char *TrocarCodigoDeAtivacao(int sessao, const char *codigo, int opcao, const char *novo, const char *conf)
{
    registra("TrocarCodigoDeAtivacao%s %d", "", opcao);
    if (!codigoOk(codigo)) return simples(12, sessao, 18001, "Codigo de ativacao invalido");
    if (!novo || !conf || strcmp(novo, conf) || strlen(novo) < 8 || strlen(novo) > 32)
        return simples(12, sessao, 18099, "Erro desconhecido: novo codigo e confirmacao nao conferem");
    snprintf(est.codigo, sizeof est.codigo, "%s", novo);
    grava();
    return simples(12, sessao, 18000, "Codigo de ativacao alterado com sucesso");
}

char *TesteFimAFim(int sessao, const char *codigo, const char *dadosVenda)
{
    char id[64], total[32], dest[32], dEmi[16], hEmi[16], ts[32];
    registra("TesteFimAFim%s %d", "", sessao);
    if (!codigoOk(codigo)) { sprintf(resposta[13], SESSAO_FMT "09001|Codigo de ativacao invalido|1999|Rejeitado||", sessao); return resposta[13]; }
    if (!montaVenda(dadosVenda ? dadosVenda : "", id, total, dest)) {
        sprintf(resposta[13], SESSAO_FMT "09099|Erro desconhecido: teste sem itens|1999|Rejeitado||", sessao);
        return resposta[13];
    }
    est.ncfe--;
    agora(dEmi, hEmi, ts);
    base64(cfe, b64);
    snprintf(resposta[13], sizeof resposta[13], SESSAO_FMT "09000|Emitido com sucesso em teste|0000|Autorizado|%s|%s|%06d|CFe%s|", sessao, b64, ts, est.ncfe + 1, id);
    return resposta[13];
}
