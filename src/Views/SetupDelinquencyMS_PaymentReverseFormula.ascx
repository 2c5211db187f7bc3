<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_PaymentReverseFormula" %>
<wx:EditBox id="ebPaymentReverseMilestoneFormula" Binding="DelinquencyMilestone.ReversePayMilestoneFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenReversePaymentMilestoneFormulaKey" Binding="DelinquencyMilestone.ReversePayMilestoneFormula.HandlerKey"/>
