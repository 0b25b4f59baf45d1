/*
 * Wraps query results with a success flag: NetsisQueryResponse holds a list of T and
 * NetsisSingleQueryResponse holds one T. The two small types each carry one string value.
 */
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Netsis.Query.Response
{
    public class NetsisQueryResponse<T>
    {
        public bool IsSuccessful { get; set; }
        public List<T> Data { get; set; }
    }
    public class NetsisSingleQueryResponse<T>
    {
        public bool IsSuccessful { get; set; }
        public T Data { get; set; }
    }

    public class NetsisNextCariKodResponse
    {
        public string YeniKod { get; set; }
    }
    public class NetsisNextFatIrsNoResponse
    {
        public string YeniFatirsNo { get; set; }
    }
}
