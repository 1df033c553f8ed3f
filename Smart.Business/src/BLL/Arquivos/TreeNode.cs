/*
 * Tree node with an id, a parent id, a name and a child list that starts empty.
 */
using System.Collections.Generic;

namespace Smart.Business.BLL.Arquivos
{
    public class TreeNode
    {
        public int Id { get; set; }
        public int IdPai { get; set; }
        public string Name { get; set; }
        public List<TreeNode> Children { get; set; } = new List<TreeNode>();
    }
}
