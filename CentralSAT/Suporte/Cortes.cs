using System;
using System.Resources;

namespace CentralSAT.Suporte
{
    /// <summary>
    /// Stateful text cutter: each call consumes _pagina, so the next call searches only what is
    /// left.
    /// </summary>
    public class Cortes
    {

        public String _pagina;
        public Cortes(String pagina)
        {
            _pagina = pagina;

        }

        /// <summary>
        /// Percurso completo entre chaves iniciais e finais
        /// </summary>
        public String ExtraiDado(String tk0, String tkI, String tkF)
        {

            String dado = "";
            String tmp = "";
            try
            {
                // A missing start key or inner key finds nothing and leaves the page as it is.
                if (_pagina.IndexOf(tk0) == -1) return "";
                tmp = _pagina.Substring(_pagina.IndexOf(tk0) + tk0.Length);
                if (tmp.IndexOf(tkI) == -1) return "";

                if (tmp.Length > 0)
                {
                    _pagina = tmp;
                    int dadoI = _pagina.IndexOf(tkI) + tkI.Length;
                    int dadoF = _pagina.IndexOf(tkF);


                    // Any failure here, such as a missing end key, is swallowed and returns "".
                    dado = _pagina.Substring(dadoI, dadoF - dadoI).Trim();

                    // Drops the whole end key, so the next search starts after it.
                    _pagina = _pagina.Substring(dadoF + tkF.Length).Trim();
                    
                    return dado;
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// Percurso entre chaves iniciais e finais
        /// </summary>
        public String ExtraiDado2(String tkI, String tkF, bool mantemPosicao = false)
        {
            String dado = "";
            String tmp = "";
            
            try
            {
                int pos = _pagina.IndexOf(tkI);


                if (pos != -1)
                {

                    tmp = _pagina.Substring(_pagina.IndexOf(tkI) + tkI.Length);



                    if (tmp.Length > 0)
                    {
                        // The text up to and including tkI is consumed even when mantemPosicao is
                        // true; only the skip past tkF is left out.
                        _pagina = tmp;
                        int dadoF = _pagina.IndexOf(tkF);


                        // If tkF is missing, dadoF is -1 and Substring throws; the catch returns
                        // "" after the cut has already been made.
                        dado = _pagina.Substring(0, dadoF).Trim();


                        // Skips the whole end key, so the next search starts after it.
                        if (!mantemPosicao)
                            _pagina = _pagina.Substring(dadoF + tkF.Length).Trim();



                        return dado.Replace("&nbsp;","");
                    }
                }



            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
