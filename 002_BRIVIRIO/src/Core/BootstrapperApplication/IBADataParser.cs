/*
 * Contract that reads the file at the given path and returns a BABundle.
 */
using BRIVIRIO.Core.BootstrapperApplication.Data;

namespace BRIVIRIO.Core.BootstrapperApplication
{
    public interface IBADataParser
    {
        BABundle Parse(string baDataXmlPath);
    }
}
