<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_PaymentReverseValue" %>
<wx:EditBox id="ebReversePaymentMilestone" Binding="DelinquencyMilestone.ReversePayMilestone.Code" OnChange="OnValueModeTextChange" OnLookup="OnDecrementMilestonePopupClick"/>
