using Havok.Vdb;

internal unsafe partial class Module1
{
    /// <summary>
    /// An hkRotationf is three hkVector4f columns; each becomes one column of the Rotation.
    /// </summary>
    internal static unsafe Rotation ReadRotation(hkRotationf* r)
    {
        unsafe
        {
            var columns = (hkVector4f*)r;
            var cliResult = new Rotation();
            cliResult.Column0 = ReadVector(columns);
            cliResult.Column1 = ReadVector(columns + 1);
            cliResult.Column2 = ReadVector(columns + 2);
            return cliResult;
        }
    }
}
