<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_ResolveValue" %>
<wx:GroupArea id="graResolveValue"/>
<wx:EditBox id="ebResolveBelowAmount" Binding="DelinquencyMilestone.ResolveBelowAmount"/>
