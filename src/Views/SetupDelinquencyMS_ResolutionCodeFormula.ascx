<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_ResolutionCodeFormula" %>
<wx:EditBox id="ebResolutionCodeFormula" Binding="DelinquencyMilestone.ResolutionCodeFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenResolutionCodeFormulaKey" Binding="DelinquencyMilestone.ResolutionCodeFormula.HandlerKey"/>
