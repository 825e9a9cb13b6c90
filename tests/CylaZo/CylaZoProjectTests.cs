/*
 * Runs two ProjectManager instances over one shared server folder through a full Git round. A bare
 * template repository is built by hand with LibGit2Sharp, one manager creates a project from it
 * and the second links to the same project. Both edit the same YAML file. The colleague pushes
 * first, so the owner's Fetch reports a merge, and the owner resolves the conflict by keeping its
 * own version. The steps depend on this order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CylaZo.DataProject;
using LibGit2Sharp;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.CylaZo
{
    [TestClass]
    public class CylaZoProjectTests
    {
        [TestMethod]
        public void NieuwProject_CommitPushEnConflictMetMijnVersie()
        {
            var map = Path.Combine(Path.GetTempPath(), "cylazoproject-" + Guid.NewGuid().ToString("N"));
            var template = Path.Combine(map, "server", Project.TemplateFolder);
            // A bare repository with one commit holding Data/woning.yaml. HEAD is pointed at
            // master, so that branch carries the template content.
            Repository.Init(template, true);
            using (var repo = new Repository(template))
            {
                var boom = new TreeDefinition();
                boom.Add("Data/woning.yaml", repo.ObjectDatabase.CreateBlob(new MemoryStream(Encoding.UTF8.GetBytes("Gebouwbrokken: []\n"))), Mode.NonExecutableFile);
                var wie = new Signature("beheer", "beheer@example.org", DateTimeOffset.Now);
                repo.Refs.Add("refs/heads/master", repo.ObjectDatabase.CreateCommit(wie, wie, "Template", repo.ObjectDatabase.CreateTree(boom), new Commit[0], true).Id);
                repo.Refs.UpdateTarget("HEAD", "refs/heads/master");
            }
            var beheer = new ProjectManager();
            beheer.ZetDatamap(Path.Combine(map, "lokaal"), Path.Combine(map, "server"), true);
            beheer.MaakNieuwProject("Woning1", "w1", "");
            var project = beheer.Projecten.Single();
            var beheer2 = new ProjectManager();
            beheer2.ZetDatamap(Path.Combine(map, "lokaal2"), Path.Combine(map, "server"), true);
            var collega = beheer2.Projecten.Single();
            collega.Koppel(beheer2, false);

            // Each edit appends text to the YAML and refreshes the Git state. It expects exactly
            // that file to be listed as changed, marks it for commit and commits with the appended
            // text as the message.
            Action<Project, string> wijzig = (p, tekst) =>
            {
                File.AppendAllText(Path.Combine(p.LokaleRepositoryFolder, "Data", "woning.yaml"), tekst);
                p.UpdateGit();
                Assert.AreEqual("Data/woning.yaml Gewijzigd", string.Join(",", p.GewijzigdeProjectBestanden.Select(b => b.Bestandsnaam + " " + b.Status)));
                p.GewijzigdeProjectBestanden.Single().Doorvoeren = true;
                p.Commit(tekst);
            };
            wijzig(collega, "# collega\n");
            collega.PushRepository();
            wijzig(project, "# eigen\n");
            Assert.AreEqual("# eigen\n", project.CommitBerichten.First().Bericht);
            project.Fetch();
            Assert.AreEqual("Mergen", project.ProjectStatus);

            // The first MergeRemote stops at the conflict on the file both sides changed. After
            // our version is chosen, the second call completes the merge, so the push succeeds and
            // the status clears.
            project.MergeRemote();
            Assert.AreEqual("Data/woning.yaml", project.MergeConflicten.Single().Bestandsnaam);
            project.MergeConflicten.Single().MergeOplossingOnzeVersie = true;
            project.MergeRemote();
            project.PushRepository();
            Assert.AreEqual(0, project.MergeConflicten.Count);
            Assert.AreEqual("", project.ProjectStatus);
            // Our version wins: the file ends with the template line followed only by our own
            // comment.
            StringAssert.EndsWith(File.ReadAllText(Path.Combine(project.LokaleRepositoryFolder, "Data", "woning.yaml")), "[]\n# eigen\n");
            Assert.AreEqual(5, project.CommitBerichten.Count);
        }
    }
}
