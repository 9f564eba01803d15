namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Flags naming the roles (family, mapping source, target, the mapping itself, init mapping, IPC, product definition graph,
    /// option value, optional, generator graph, MLFB configuration) an element or a processing run takes part in.
    /// </summary>
    [System.Flags]
    public enum MappingMode
    {
        None = 0,
        Family = 1,
        MappingSource = 2,
        MappingTarget = 4,
        MappintItSelf = 8,
        InitMapping = 16,
        Ipc = 32,
        ProductDefinitionGraph = 64,
        OptionValue = 128,
        Optional = 256,
        GeneratorGraph = 512,
        MlfbConfig = 1024
    }
}
