<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyComments" %>
<wx:HTMLComments id="HTMLComments" Binding="DelinquencySetup.Comments"/>
