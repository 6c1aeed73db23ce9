/*
 * Groups the engine, file system and command object that the variable provider's constructor
 * copies into its fields.
 */
using CommonUtils.OsFiles;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.BurnVariables.Context;

public record BurnVariableProviderContext
{
	public IEngine Engine { get; init; }
	public IFileSystem FileSystem { get; init; }
	public IBootstrapperCommand BootstrapperCommand { get; init; }
}
