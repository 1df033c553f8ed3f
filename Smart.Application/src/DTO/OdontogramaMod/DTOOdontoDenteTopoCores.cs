using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Faces da vista de topo do dente, pela posição no desenho: 1 mesial, 2 oclusal,
    /// 3 vestibular, 4 lingual, 5 distal. A sigla de cada posição leva ao código da face
    /// (FACE_COD), na ordem 1 a 5 dessas faces; as mesmas para todos os dentes.
    /// </summary>
    public static class DTOOdontoDenteTopoCores
    {
        public static Dictionary<int, string> RetornaCodDenteTopo()
            => new() { [1] = "M", [2] = "O", [3] = "V", [4] = "L", [5] = "D" };

        public static Dictionary<string, int> RetornaCoresTopo()
            => new() { ["M"] = 1, ["O"] = 2, ["V"] = 3, ["L"] = 4, ["D"] = 5 };

        /// <summary>
        /// Código da face na posição dada; 0 quando a posição ou a sigla não existem.
        /// </summary>
        public static int RetornaValorTopo(Dictionary<int, string> codigos, int posicao, Dictionary<string, int> codigosFaces)
            => codigos.TryGetValue(posicao, out var sigla) && codigosFaces.TryGetValue(sigla, out var cod) ? cod : 0;
    }
}
