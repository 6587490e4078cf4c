/*
 * Checks the static text mappings of the export helper and ToothCaseInfo.ToTooltipString on single
 * teeth. Each tooth is built with number 11, and any code left unset stays at -1.
 */
using System.Collections.Generic;
using CoreData;
using launcher;
using Xunit;

namespace tests
{
    public class ToothMappingTests
    {
        private static ToothCaseInfo Tooth(int preparationType, int crowType = -1, int materialType = -1, int implantType = -1)
        {
            return new ToothCaseInfo { ToothNumber = 11, PreparationType = preparationType, CrowType = crowType, MaterialType = materialType, ImplantType = implantType };
        }

        [Fact]
        public void ExportTextsForToothCodes()
        {
            Assert.Equal("ZI", ExocadDentalObjectHelper.GetMaterial(Tooth(0, materialType: 4)));
            Assert.Equal("Zirconia", ExocadDentalObjectHelper.GetMaterialName(Tooth(0, materialType: 4)));
            Assert.Equal("OverpressCrown", ExocadDentalObjectHelper.GetReconstructionType(Tooth(0, crowType: 2)));
            // Preparation code 3 gives Antagonist even though the crown code is -1, while
            // preparation -1 gives Unknown and None.
            Assert.Equal("Antagonist", ExocadDentalObjectHelper.GetReconstructionType(Tooth(3)));
            Assert.Equal("Unknown", ExocadDentalObjectHelper.GetReconstructionType(Tooth(-1)));
            Assert.Equal("None", ExocadDentalObjectHelper.GetPreparationType(Tooth(-1)));
            // Preparation code 9 exports as Crown, while the tooltip below shows nothing for the
            // same code.
            Assert.Equal("Crown", ExocadDentalObjectHelper.GetPreparationType(Tooth(9)));
            Assert.Equal("None", ExocadDentalObjectHelper.GetImplantType(Tooth(0, implantType: 7)));
        }

        [Fact]
        public void CrownSubtypeOutsideItsMapThrows()
        {
            // Crown code 9 with preparation 0 is not in the lookup, so the call raises
            // KeyNotFoundException instead of falling back.
            Assert.Throws<KeyNotFoundException>(() => ExocadDentalObjectHelper.GetReconstructionType(Tooth(0, crowType: 9)));
        }

        [Fact]
        public void TooltipShowsNumberAndLocalPreparationType()
        {
            // The tooltip reads as number, preparation text and a trailing part, each followed by
            // " - "; code 0 reads Crown and the trailing part is empty here.
            Assert.Equal("11 - Crown - ", Tooth(0).ToTooltipString());
            Assert.Equal("11 -  - ", Tooth(9).ToTooltipString());
        }
    }
}
