using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.Context;
using BRIVIRIO.MVVM.Model.Data;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.InstallStages
{
	public class PlanStage : PlanStageBase
	{
		public PlanStage(InstallStageContext installStageContext) : base(installStageContext)
		{
		}

		/// <summary>
		/// Returns the action planned for one feature. Required features are always installed
		/// locally. Optional ones are installed locally only when the installation mode lists them
		/// for this package. Otherwise they keep the action state set during detection.
		/// </summary>
		protected override FeatureState PlanMsiFeature(string packageId, string featureId)
		{
			MsiPackage msiPackage = _installerModel.Bundle.Packages[packageId] as MsiPackage;
			if (msiPackage.Features.ContainsKey(featureId))
			{
				MsiFeature msiFeature = msiPackage.Features[featureId];
				if (msiFeature.IsOptional)
				{
					InstallationMode installationMode = (_installerModel.Bundle as IBundle).InstallationMode;
					if (installationMode.Packages.ContainsKey(packageId) && (installationMode.Packages[packageId] as InstallationModeMsiPackage).MsiOptionalFeatures.Contains(featureId))
					{
						msiFeature.ActionState = FeatureState.Local;
					}
				}
				else
				{
					msiFeature.ActionState = FeatureState.Local;
				}
				return msiFeature.ActionState;
			}
			// Features the bundle model does not list are left to the engine's default.
			return FeatureState.Unknown;
		}
	}
}
