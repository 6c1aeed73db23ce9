/*
 * Declares the contract for turning raw arguments into command data.
 */
using BRIVIRIO.CmdParser.Data;

namespace BRIVIRIO.CmdParser;
internal interface IPnPInstallerCmdParser
{
    PnPInstallerCommandData Parse(string[] args);
}
