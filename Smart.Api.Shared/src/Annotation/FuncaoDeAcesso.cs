/*
 * Marks a method with the access-control string it requires.
 */
using System;
namespace Smart.Api.Shared.Annotation;

[AttributeUsage(AttributeTargets.Method)]
public class FuncaoDeAcesso(string controleAcesso) : Attribute
{

    public string ControleAcesso { get; } = controleAcesso;
}
