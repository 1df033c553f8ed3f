/*
 * Describes one entry with string Key, Title and Type, an optional decimal RefId and an integer
 * Order.
 */
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOPaginas
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public decimal? RefId { get; set; }
        public int Order { get; set; }
    }
}
