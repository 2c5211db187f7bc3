<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_ResolveFormula" %>
<wx:EditBox id="ebResolveFormula" Binding="DelinquencyMilestone.ResolveFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenResolveFormulaKey" Binding="DelinquencyMilestone.ResolveFormula.HandlerKey"/>
