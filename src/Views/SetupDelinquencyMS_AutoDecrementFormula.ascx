<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_AutoDecrementFormula" %>
<wx:EditBox id="ebAutoDecrementMilestoneFormula" Binding="DelinquencyMilestone.AutoDecrementMSFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenAutoDecrementMilestoneFormulaKey" Binding="DelinquencyMilestone.AutoDecrementMSFormula.HandlerKey"/>
