<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_DecrementFormula" %>
<wx:EditBox id="ebDecrementMilestoneFormula" Binding="DelinquencyMilestone.DecrementMilestoneFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenDecrementMilestoneFormulaKey" Binding="DelinquencyMilestone.DecrementMilestoneFormula.HandlerKey"/>
