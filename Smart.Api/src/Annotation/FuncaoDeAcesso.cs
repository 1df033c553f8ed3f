/*
 * Marks a method with the access-control name given to its constructor, exposed as ControleAcesso.
 */
namespace Smart.Api.Annotation
{
    [AttributeUsage(AttributeTargets.Method)]
    public class FuncaoDeAcesso : Attribute
    {
        public string ControleAcesso { get;  }
        public FuncaoDeAcesso(string controleAcesso)
        {
            ControleAcesso = controleAcesso;
        }
    }
}
