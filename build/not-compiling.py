#!/usr/bin/env python3
"""Writes build/NotYetCompiling.props: the src/ files that don't compile yet, found by building
Mirage.csproj and leaving out each file with an error until the rest builds. Run from the root."""
import os, re, subprocess

PROPS = "build/NotYetCompiling.props"
ERR = re.compile(r"^(/[^(]+\.cs)\(\d+,\d+\): error ")

def write(paths):
    items = "".join(f'    <Compile Remove="{p}" />\n' for p in sorted(paths))
    with open(PROPS, "w") as f:
        f.write(f"<Project>\n  <ItemGroup>\n{items}  </ItemGroup>\n</Project>\n")

def main():
    root = os.getcwd() + "/"
    removed = set()
    write(removed)
    while True:
        out = subprocess.run(["dotnet", "build", "Mirage.csproj", "-v:q", "-nologo"],
                             capture_output=True, text=True, env={**os.environ, "BUILD_SLOT": "prune"}).stdout
        bad = {m.group(1)[len(root):] for l in out.splitlines() if (m := ERR.match(l))}
        bad = {p for p in bad if p.startswith("src/")}
        if not bad:
            if " error " in out:
                print(out[-3000:])
            break
        removed |= bad
        write(removed)
        print(f"{len(removed)} left out")
    print(f"done: {len(removed)} files left out")

main()
