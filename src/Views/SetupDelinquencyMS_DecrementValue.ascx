<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_DecrementValue" %>
<wx:EditBox id="ebDecrementMilestone" Binding="DelinquencyMilestone.DecrementMilestone.Code" OnChange="OnValueModeTextChange" OnLookup="OnDecrementMilestonePopupClick"/>
