using Xunit;

public class RhinoCommandTests
{
    [Fact]
    public void VersionPrintsThePlugInNameAndVersion()
    {
        string text = Host.Run("ggETABSVersion");
        Assert.Contains("ggRhinoETABS", text);
        Assert.Contains("Version 1.0.0.0", text);
    }
}
