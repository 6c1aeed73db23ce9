/*
 * Decides the planned action of each MSI feature, building on the ActionState that detection set
 * from the feature's selection.
 */
using BRIVIRIO.Core.Context;
using BRIVIRIO.MVVM.Model.Data;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.InstallStages
{
    public class PlanStage : PlanStageBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlanStage"/> class.
        /// </summary>
        /// <param name="installStageContext">The install stage context.</param>
        public PlanStage(InstallStageContext installStageContext) : base(installStageContext)
        {
        }

        #endregion

        #region Methods

        protected override FeatureState PlanMsiFeature(string packageId, string featureId)
        {
            var msiPackage = _installerModel.Bundle.Packages[packageId] as MsiPackage;

            if (msiPackage.Features.ContainsKey(featureId))
            {
                MsiFeature msiFeature = msiPackage.Features[featureId];
                // An optional feature becomes Local only if the installation mode lists it for
                // this package. Otherwise it keeps the ActionState set in SetMsiFeature during
                // detection.
                if (msiFeature.IsOptional)
                {
                    if (((IBundle)_installerModel.Bundle).InstallationMode.Packages.ContainsKey(packageId))
                    {
                        var installationModeMsiPackage = ((IBundle)_installerModel.Bundle).InstallationMode.Packages[packageId] as BRIVIRIO.Common.Config.Data.InstallationModeMsiPackage;
                        if (installationModeMsiPackage.MsiOptionalFeatures.Contains(featureId))
                        {
                            msiFeature.ActionState = FeatureState.Local;
                        }
                    }
                }
                else
                {
                    // A required feature is always installed locally, whatever its selection.
                    msiFeature.ActionState = FeatureState.Local;
                }

                return msiFeature.ActionState;
            }

            // A feature the model does not list gets Unknown.
            return FeatureState.Unknown;
        }

        #endregion
    }
}
