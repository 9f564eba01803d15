/*
 * Reports an informational, acknowledgeable violation when a vertically installed ET200_SP device
 * holds at least one motor starter module but has no accessory from the AdditionalMounting group
 * on the device itself. Unlike the per-module ship building check, the mounting is judged and
 * added at device level. The violation carries the device as its involved object, and Correct adds
 * one mounting accessory to that device. Then() inserts a passed fact for the rule after the base
 * work.
 */
using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using SolutionFactory = Cyravex.Business.SelectionTool.Model.SolutionFactory;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class MotorstarterVerticalInstallationRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule, IRuleConstraintViolationCorrection
    {
        public MotorstarterVerticalInstallationRule()
        {
            RuleType = "Info";
        }

        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Reads back the device that OnDeviceSelected placed in InvolvedObjects; any other
            // first object returns false without changes.
            var device = violation.InvolvedObjects.FirstOrDefault() as Device;
            if (null == device)
            {
                return false;
            }

            var accessory2 = SolutionFactory.CreateAccessory("8WA1805");

            solutionGraph.AddAccessory(device, accessory2);

            return true;
        }

        private bool DeviceHasAlreadyAdditionalMounting(ISolutionGraph solutionGraph, Device device)
        {
            return solutionGraph.GetAccessories(device)
                .Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "AdditionalMounting"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A null device or a missing position gives a null or empty value, which ends the
            // check below.
            var installationPosition = device?.Properties.GetKeyValue("InstallationPosition") as string;

            if (string.IsNullOrEmpty(installationPosition))
            {
                return;
            }

            // The comparison is exact and case-sensitive, so only "vertical" goes on.
            if (installationPosition != "vertical")
            {
                return;
            }

            var motorStarterModules =
                deviceGraph.GetModules(device, false)
                    .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "MotorStarter"));

            var deviceHasAlreadyAdditionalMounting = DeviceHasAlreadyAdditionalMounting(deviceGraph, device);

            // This gives at most one violation per device, however many motor starters it holds.
            if (motorStarterModules.Any() && !deviceHasAlreadyAdditionalMounting)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {device}
                });
            }
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<MotorstarterVerticalInstallationRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
