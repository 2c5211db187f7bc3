<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_ResolutionCodeValue" %>
<wx:EditBox id="ebResolutionCode" Binding="DelinquencyMilestone.ResolutionCode.Code" OnChange="OnValueModeTextChange" OnLookup="OnResolutionCodeClick"/>
