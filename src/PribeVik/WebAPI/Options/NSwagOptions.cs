namespace PribeVik.WebAPI.Options;

public class NSwagOptions
{
    public bool GenerateOnStartup { get; set; }

    /// <summary>
    /// Folder of the generated clients, relative to the content root.
    /// </summary>
    public string OutputPath { get; set; } = "clients";
}
