// Stands in for Syncfusion.DocIO.DLS (Syncfusion document libraries): the base of every part of a document and the lists that hold them.
using System.Collections;

namespace Syncfusion.DocIO.DLS
{
    public interface IEntity
    {
        Entity Clone();
    }

    public abstract class Entity : IEntity
    {
        /// <summary>Lista que contém a parte, ou null quando está solta.</summary>
        public Entity Owner { get; internal set; }

        public abstract Entity Clone();
    }

    /// <summary>Parte de um corpo: parágrafo ou tabela.</summary>
    public abstract class TextBodyItem : Entity
    {
    }

    /// <summary>Partes filhas em ordem: parágrafos e tabelas de um corpo, ou itens de um parágrafo.</summary>
    public class EntityCollection : IEnumerable<Entity>
    {
        private readonly List<Entity> _itens = new();
        private readonly Entity _dono;

        internal EntityCollection(Entity dono) { _dono = dono; }

        public int Count => _itens.Count;

        public Entity this[int index] => _itens[index];

        public int Add(IEntity entity)
        {
            Entity item = (Entity)entity;
            item.Owner = _dono;
            _itens.Add(item);
            return _itens.Count - 1;
        }

        public void Remove(IEntity entity) => _itens.Remove((Entity)entity);

        public void RemoveAt(int index) => _itens.RemoveAt(index);

        public void Clear() => _itens.Clear();

        public IEnumerator<Entity> GetEnumerator() => _itens.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
