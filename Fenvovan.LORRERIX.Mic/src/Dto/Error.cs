/*
 * Holds one error record as plain settable properties, with no logic or validation; Measurement
 * carries a list of these.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    public class Error
    {
        public int CharCount { get; set; }
        public int Class { get; set; }
        public int Code { get; set; }
        public double d0 { get; set; }
        public double d1 { get; set; }
        public string s0 { get; set; }
        public bool IsCnc { get; set; }
    }
}
