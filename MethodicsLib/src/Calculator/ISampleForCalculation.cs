/*
 * Number and name shared by input and output sample records.
 */
namespace MethodicsLib.Calculator
{
    public interface ISampleForCalculation
    {
        int Num { get; set; }
        string Name { get; set; }
}
}
