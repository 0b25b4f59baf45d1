/*
 * Shapes an item slip body: a FatUst header, a list of Kalems lines and several placeholder
 * members. EIrsEkBilgi and HalFaturaMasraflari start as empty anonymous objects and the three
 * array members as empty arrays, so when left unset they serialise as {} and [] rather than null.
 */
using System;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Netsis.CreateOrder.Request
{
    public class CreateOrderItemSlipDto
    {
        public FatUstDto FatUst { get; set; }
        public object EIrsEkBilgi { get; set; } = new { };
        public object HalFaturaMasraflari { get; set; } = new { };
        /// <summary>
        /// Kalems starts as an empty list, so lines can be added straight away without a null
        /// check.
        /// </summary>
        public List<ItemSlipKalemDto> Kalems { get; set; } = new();
        public object[] YedekKalems { get; set; } = Array.Empty<object>();
        public object[] Tahsilats { get; set; } = Array.Empty<object>();
        public object[] Odemes { get; set; } = Array.Empty<object>();
    }
    public class ItemSlipKalemDto
    {
        /// <summary>
        /// Each line holds an int Sira, a StokKodu string, an int DEPO_KODU and three decimal
        /// amounts.
        /// </summary>
        public int Sira { get; set; }
        public string StokKodu { get; set; }
        public int DEPO_KODU { get; set; }
        public decimal STra_GCMIK { get; set; }
        public decimal STra_BF { get; set; }
        public decimal STra_KDV { get; set; }
    }
}
