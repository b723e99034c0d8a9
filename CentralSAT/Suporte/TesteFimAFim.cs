/*
 * Process-wide static state for the end-to-end test: current test id, its status, and a blocked
 * flag.
 */
using System;

namespace CentralSAT.Suporte {
    public static class TesteFimAFim {
        
        public static int IdTeste { get; set; }
        public static EnumStatusTeste Status { get; set; }
        public static Boolean SatBloqueado { get; set; }        
    }

}
