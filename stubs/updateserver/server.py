#!/usr/bin/env python3
"""Stand-in for the vendor's BRIRIBEX update server (updates.vendor.example), which can't be reached here.

Serves on 127.0.0.1 only:
  /briribex_version.txt     the URL of the latest installer  (GlobalVariable.AppVersionFileUrl)
  /briribex_js_version.txt  the URL of the latest script package (GlobalVariable.AppJavascriptVersionFileUrl)
  /app/<version>/briribex_installer.exe       the installer: Installer.cs (a stand-in) compiled with mcs at start
  /scripts/<version>/briribex_javascript.zip  the script package: a zip built at start of src/CustomScripts/
                                              (entries CustomScripts/...), the scripts that ship with the program

The program compares the URL in a version file with the one it last installed, so a new version is a new URL.
The versions are kept in <data dir>/app_version and <data dir>/scripts_version and re-read on every request:
publish a newer app version with `python3 server.py --publish-app 1.0.1` (or write the file).
Start BRIRIBEX with BRIRIBEX_UPDATE_URL=http://127.0.0.1:<port>/ to use this server.
"""
import argparse
import http.server
import io
import os
import shutil
import subprocess
import sys
import zipfile

HERE = os.path.dirname(os.path.abspath(__file__))
REPO = os.path.dirname(os.path.dirname(HERE))


def build_zip(scripts_dir):
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, "w", zipfile.ZIP_DEFLATED) as archive:
        if os.path.isdir(scripts_dir):
            for folder, _, files in os.walk(scripts_dir):
                for name in sorted(files):
                    path = os.path.join(folder, name)
                    relative = os.path.relpath(path, scripts_dir).replace(os.sep, "/")
                    archive.write(path, "CustomScripts/" + relative)
        else:
            print("warning: no scripts folder at " + scripts_dir + "; the package is empty", file=sys.stderr)
    return buffer.getvalue()


def build_installer(data_dir):
    output = os.path.join(data_dir, "briribex_installer.exe")
    compiler = shutil.which("mcs") or shutil.which("csc")
    if compiler is None:
        sys.exit("mcs (mono-devel) is needed to build the installer stand-in")
    subprocess.run([compiler, "-nologo", "-out:" + output, os.path.join(HERE, "Installer.cs")], check=True)
    with open(output, "rb") as f:
        return f.read()


def read_version(data_dir, name):
    with open(os.path.join(data_dir, name)) as f:
        return f.read().strip()


def write_version(data_dir, name, version):
    with open(os.path.join(data_dir, name), "w") as f:
        f.write(version + "\n")


def main():
    parser = argparse.ArgumentParser(description="Stand-in BRIRIBEX update server on 127.0.0.1")
    parser.add_argument("--port", type=int, default=8765)
    parser.add_argument("--data-dir", default=os.path.join(HERE, "data"), help="where the versions and the installer are kept")
    parser.add_argument("--scripts-dir", default=os.path.join(REPO, "src", "CustomScripts"))
    parser.add_argument("--app-version", help="the app version to serve (default: the one kept, else 1.0.0)")
    parser.add_argument("--scripts-version", help="the script package version to serve (default: the one kept, else 1.0.0)")
    parser.add_argument("--publish-app", metavar="VERSION", help="publish a newer app version to a running server and exit")
    args = parser.parse_args()

    os.makedirs(args.data_dir, exist_ok=True)
    if args.publish_app:
        write_version(args.data_dir, "app_version", args.publish_app)
        print("published app version " + args.publish_app)
        return

    for name, version in (("app_version", args.app_version), ("scripts_version", args.scripts_version)):
        if version or not os.path.exists(os.path.join(args.data_dir, name)):
            write_version(args.data_dir, name, version or "1.0.0")

    package = build_zip(args.scripts_dir)
    installer = build_installer(args.data_dir)
    base = "http://127.0.0.1:%d" % args.port

    class Handler(http.server.BaseHTTPRequestHandler):
        def do_GET(self):
            path = self.path.split("?")[0]
            if path == "/briribex_version.txt":
                body = ("%s/app/%s/briribex_installer.exe" % (base, read_version(args.data_dir, "app_version"))).encode()
            elif path == "/briribex_js_version.txt":
                body = ("%s/scripts/%s/briribex_javascript.zip" % (base, read_version(args.data_dir, "scripts_version"))).encode()
            elif path.startswith("/app/") and path.endswith("/briribex_installer.exe"):
                body = installer
            elif path.startswith("/scripts/") and path.endswith("/briribex_javascript.zip"):
                body = package
            else:
                self.send_error(404)
                return
            self.send_response(200)
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)

    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("update server on %s/ (app %s, scripts %s, %d bytes of scripts)" % (
        base, read_version(args.data_dir, "app_version"), read_version(args.data_dir, "scripts_version"), len(package)), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
